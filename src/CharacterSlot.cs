/*
 * Holds one selectable hero. On Awake it spawns a UI pawn dressed in the slot's three skins at the
 * selection screen's resting pose. Select hands the slot to CharacterSelectionScreen, which later
 * calls Refresh to push the selected flag into the animator.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class CharacterSlot : MonoBehaviour
{
    public RectTransform pawnHolder;
    public float animationOffset;

    public Animator anim;
    internal DummyPawn pawn;

    [Header ("Skins")]
    public BodySkin headSkin;
    public BodySkin torsoSkin;
    public BodySkin legSkin;

    public string characterName = "Prince";

    internal bool selected;

    void Awake ()
    {
        if (!pawn) {
            pawn = Instantiate (The.resources.prefabs.uiPawnDummy, pawnHolder.position, pawnHolder.rotation);
            pawn.transform.SetParent (pawnHolder);
            pawn.transform.localScale = Vector3.one * 32;
            pawn.transform.localRotation = Quaternion.Euler (The.gameUI.charSelectScreen.origPawnRot);
            pawn.transform.localPosition = The.gameUI.charSelectScreen.origPawnPos;

            pawn.SetupWithSkins (legSkin, torsoSkin, headSkin, -1);
            pawn.SetWeapon (The.resources.weapons [0]);
        }
        // animationOffset is a normalized start time, so slots given different offsets blink out
        // of step.
        anim.Play ("IdleBlink", 0, animationOffset);
    }

    public void Select ()
    {
        // Repeated taps on the current slot return here, so the sound plays only when the
        // selection changes.
        if (The.gameUI.charSelectScreen.slectedCharacterSlot == this)
            return;
        The.gameUI.charSelectScreen.SelectCharacterSlot (this);
        The.gameUI.ClickFeedback (The.resources.sounds.selectHero);

    }

    public void Refresh ()
    {
        anim.SetBool ("Selected", selected);
    }
}
