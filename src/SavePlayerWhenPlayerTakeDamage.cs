/*
 * Rescues a player by running the saver's go-to-rescue, rescue and let-go coroutines one after
 * another, with a bubble shown throughout. Afterwards control returns to the player and enemies
 * within 50 units of the player are destroyed.
 */
using UnityEngine;
using System.Collections;

public class SavePlayerWhenPlayerTakeDamage : MonoBehaviour
{
    [SerializeField] SaverLogic saverLogic;
    [SerializeField] GameObject bubble;

    public void SavePlayer(PlayerCharacter player)
    {
        // A rescue that is already under way is not restarted.
        if (saverLogic.CurrentState != SaverLogic.RescueState.OnRescue)
        {
            StartCoroutine(PlayerRescueSequence(player));
        }
    }

    protected IEnumerator PlayerRescueSequence(PlayerCharacter player)
    {
        bubble.SetActive(true);
        yield return StartCoroutine(saverLogic.GoToRescue(player));
        // The player's animation object stays hidden from reaching the player until after letting
        // go.
        player.AnimationTarget.gameObject.SetActive(false);
        yield return StartCoroutine(saverLogic.RescuePlayer());
        yield return StartCoroutine(saverLogic.LetGoOfPlayer());
        bubble.SetActive(false);
        player.AnimationTarget.gameObject.SetActive(true);
        SceneSingletonRequireExisting<IngameController>.Instance.PlayerController.RecoverControl();
        UtilityFunctions.DestroyEnemiesAroundArea(player, player.transform.position, 50f, false, true);
    }
}
