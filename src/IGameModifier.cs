using UnityEngine;

public interface IGameModifier {
    /// <summary>
    /// Gets a unique tag for this modifier.
    /// </summary>
    /// <returns>The tag.</returns>
    string GetTag();

    /// <summary>
    /// Activate and Deactivate form a pair, and GetTag is what tells modifiers apart.
    /// </summary>
    void Activate();

    void Deactivate();
}
