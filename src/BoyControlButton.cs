/*
 * Mirrors the player's input state on an on-screen control button every frame: the button's type
 * picks which of the player's pressing flags to read, SetPressedGraphics swaps the background
 * sprite, and Update swaps the icon sprite and nudges it down while pressed. It only reads
 * The.player and never writes to it, so The.player must be set before the first Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoyControlButton : MonoBehaviour
{
    public enum Type
    {
        Left,
        Right,
        Jump,
        Attack
    }

    public Type type;

    public Image backgroundImage;
    public Image iconImage;

    public Sprite normalSprite;
    public Sprite pressedSprite;

    public Sprite normalIconSprite;
    public Sprite pressedIconSprite;

    private bool pressed;

    void Update ()
    {
        switch (type) {
            case Type.Left:
                SetPressedGraphics (The.player.pressingLeft);
                pressed = The.player.pressingLeft;
                break;
            case Type.Right:
                SetPressedGraphics (The.player.pressingRight);
                pressed = The.player.pressingRight;
                break;
            case Type.Jump:
                SetPressedGraphics (The.player.pressingJump);
                pressed = The.player.pressingJump;
                break;
            case Type.Attack:
                SetPressedGraphics (The.player.pressingAttack);
                pressed = The.player.pressingAttack;
                break;
            default:
                break;
        }

        // The icon drops by one unit while pressed and returns to zero otherwise, giving a
        // pushed-in look; iconImage has no null check here, unlike backgroundImage.
        if (pressed) {
            iconImage.sprite = pressedIconSprite;
            iconImage.rectTransform.anchoredPosition = new Vector2 (0, -1);
        } else {
            iconImage.sprite = normalIconSprite;
            iconImage.rectTransform.anchoredPosition = Vector2.zero;
        }

    }

    void SetPressedGraphics (bool p)
    {
        if (backgroundImage == null) {
            return;
        }
        if (p) {
            backgroundImage.sprite = pressedSprite;
        } else {
            backgroundImage.sprite = normalSprite;
        }
    }
}
