/// <summary>
/// Implemented by objects that accept four float attributes in a single call.
/// </summary>
public interface IBoosterAttributeReceiver {
    void SetAttributes(float primary, float secondary, float tertiary, float quaternary);
}
