/*
 * Runs the hero selection menu. A CharacterSlot calls SelectCharacterSlot when tapped; that
 * records the chosen slot, enables the accept button and tells every slot to draw or holster its
 * pawn's weapon. Meanwhile LateUpdate eases each pawn toward a featured pose or its resting pose.
 * AcceptButton then commits the choice by unlocking and applying that slot's three body skins and
 * moving on to the main menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class CharacterSelectionScreen : MenuScreen
{
    [Header ("Character selection")]
    public Sprite slectedSprite;
    public Sprite deselectedSprite;


    public Button acceptButton;

    public CharacterSlot[] slots;

    internal CharacterSlot slectedCharacterSlot;

    /// <summary>
    /// CharacterSlot.Awake also spawns each pawn at this resting pose, so changing these values
    /// moves both the spawn pose and the pose that pawns return to.
    /// </summary>
    internal Vector3 origPawnRot = new Vector3 (0, 134, 0);
    internal Vector3 origPawnPos = new Vector3 (4.4f, -45, 0);

    public override void Awake ()
    {
        base.Awake ();
        // The button stays disabled until a slot is picked, which keeps AcceptButton from running
        // while slectedCharacterSlot is still null.
        DisableAcceptButton ();
    }

    void OnEnable ()
    {
        
    }

    void LateUpdate ()
    {
        foreach (var item in slots) {

            Quaternion toRot = Quaternion.Euler (origPawnRot);
            Vector3 toPos = origPawnPos;

            if (slectedCharacterSlot == item) {
                toRot = Quaternion.Euler (0, 150, 0);
                toPos = new Vector3 (14, -36, -70);
            }

            // Unscaled time keeps the easing running while the game is paused; at 60 fps the
            // factor is 3/60 = 0.05, so each frame covers 5% of the remaining gap.
            item.pawn.transform.localRotation = Quaternion.Lerp (item.pawn.transform.localRotation, toRot, 3 * Time.unscaledDeltaTime);
            item.pawn.transform.localPosition = Vector3.Lerp (item.pawn.transform.localPosition, toPos, 3 * Time.unscaledDeltaTime);

        }
    }

    public void SelectCharacterSlot (CharacterSlot targetSlot)
    {
        if (slectedCharacterSlot == targetSlot)
            return;

        slectedCharacterSlot = targetSlot;
        EnableAcceptButton ();

        foreach (var item in slots) {
            item.anim.SetBool ("Blinking", false);

            if (slectedCharacterSlot == item) {
                item.selected = true;
                item.pawn.DrawWeapon (true);
            } else {
                item.selected = false;
                item.pawn.HolsterWeapon (true);
            }
            item.Refresh ();
        }

    }

    public void AcceptButton ()
    {
        
        Var.heroChosen = true;
        // analytics
        var eventName = "character_selected";
        var eventData = new Dictionary<string, object> ();
        eventData.Add ("name", slectedCharacterSlot.characterName);
        Analytics.CustomEvent (eventName, eventData);

        Close (true);
        MenuScreen.Open (The.gameUI.mainMenuScreen, true);

        Audio.PlayClip (The.resources.sounds.chooseHero, 1f);
        // Skins are unlocked by their asset names before the same skin objects are applied to the
        // player.
        The.gameLogic.UnlockSkinElement (SkinElement.Type.Head, slectedCharacterSlot.headSkin.name);
        The.gameLogic.UnlockSkinElement (SkinElement.Type.Torso, slectedCharacterSlot.torsoSkin.name);
        The.gameLogic.UnlockSkinElement (SkinElement.Type.Legs, slectedCharacterSlot.legSkin.name);

        The.player.ApplyBodySkin (slectedCharacterSlot.headSkin, false);
        The.player.ApplyBodySkin (slectedCharacterSlot.torsoSkin, false);
        The.player.ApplyBodySkin (slectedCharacterSlot.legSkin, false);
    }

    void DisableAcceptButton ()
    {
        acceptButton.interactable = false;
        acceptButton.animator.SetBool ("Enabled", false);
    }

    void EnableAcceptButton ()
    {
        acceptButton.interactable = true;
        acceptButton.animator.SetBool ("Enabled", true);
    }

    void OnDisable ()
    {
        
    }
}
