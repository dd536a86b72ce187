/*
 * Declares an empty singleton with no members of its own.
 */
using UnityEngine;

public class EventServerDispatcher : Singleton<EventServerDispatcher>
{

}
