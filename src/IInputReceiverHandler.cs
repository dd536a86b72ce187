/*
 * Lets input receivers be registered with and unregistered from an implementing handler.
 */
using UnityEngine;

public interface IInputReceiverHandler {
    void RegisterIInputReceiver(IInputReceiver ir);
    void UnregisterIInputReceiver(IInputReceiver ir);
}
