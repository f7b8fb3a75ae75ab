// Stands in for SfAd, an ad placement component of the ads library: a plain stand-in of that
// outside service. Showing an ad prints which placement shows it.
using UnityEngine;

public class SfAd : MonoBehaviour
{
	public void ShowAd()
	{
		Debug.Log("SfAd: " + gameObject.name + " shows its ad");
	}
}
