/*
 * Serializable record of one scene's name, button, purchase ids and unlock flags.
 */
using UnityEngine;

[System.Serializable]
public class Scene {
	
	public string _sceneName;
	public GameObject _sceneButton;
	
	public string _scenePurchaseId;
	public string _sceneVgItem;
	
	public bool _unlockedByPay;
	public bool _unlockedByPlay;
}
