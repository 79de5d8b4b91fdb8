/*
 * Static registry of scene-wide objects. Each field is null until some component assigns it, as
 * ResourceManager.Refresh does for resources, sounds and prefabs.
 */
using UnityEngine;

public class The
{
    public static GameLogic gameLogic;
    public static GameCamera gameCamera;
    public static GameUI gameUI;
    public static ControlsUI controlsUI;
    public static OptionsMenu optionsMenu;
    public static World world;
    public static Player player;
    public static Enemy enemy;
    public static FinishDoor finishDoor;
    public static Purchaser purchaser;

    public static ResourceManager resources;
    public static ResourceManager.Sounds sounds;
    public static ResourceManager.Prefabs prefabs;
    public static Background background;
}
