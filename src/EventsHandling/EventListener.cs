/*
 * Declares an empty EventListener class, with no members, in the EventsHandling namespace.
 */
using UnityEngine;

namespace EventsHandling
{
	public class EventListener
	{
	}
}
