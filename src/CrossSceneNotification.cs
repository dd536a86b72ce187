/// <summary>
/// A message kept for a dialog of the next scene; CrossSceneNotifications holds one per dialog type.
/// </summary>
public class CrossSceneNotification
{
}
