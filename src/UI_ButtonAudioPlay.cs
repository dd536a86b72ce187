/*
 * Plays a click sound through whichever sound manager exists, checking the menu one first, and
 * ties that playback to the Button on the same object when Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ButtonAudioPlay : MonoBehaviour
{
    [FMODUnity.EventRef]
    public string clickAduioPath;

    public void PlayClickAudio()
    {
        // If neither manager instance exists, the click stays silent.
        if (SoundManager<MenuSoundManager>.instance != null)
        {
            SoundManager<MenuSoundManager>.instance.PlaySoundOnce(clickAduioPath);
        }
        else if (SoundManager<GameSoundManager>.instance != null)
        {
            SoundManager<GameSoundManager>.instance.PlaySoundOnce(clickAduioPath);
        }    
    }

    void Awake()
    {
        this.gameObject.GetComponent<Button>().onClick.AddListener(PlayClickAudio);
    }

    /// <summary>
    /// Pairs with RemoveListener to attach and detach click playback at runtime.
    /// </summary>
    public void AddListener()
    {
		this.gameObject.GetComponent<Button>().onClick.AddListener(PlayClickAudio);
    }

    public void RemoveListener()
    {
		this.gameObject.GetComponent<Button>().onClick.RemoveListener(PlayClickAudio);
    }
}
