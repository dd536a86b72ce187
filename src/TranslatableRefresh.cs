/*
 * Reapplies the font and Key translation each time FontManage raises LanguageChangedEvent.
 */
using UnityEngine;

public class TranslatableRefresh : Translatable
{
    protected override void Awake()
    {
        base.Awake();

        // Removing the handler before adding it keeps a repeated Awake from subscribing twice.
        FontManage.LanguageChangedEvent -= Init;
        FontManage.LanguageChangedEvent += Init;
    }

    private void OnDestroy()
    {
        // Unsubscribes so the static event stops calling Init on a destroyed object.
        FontManage.LanguageChangedEvent -= Init;
    }
}
