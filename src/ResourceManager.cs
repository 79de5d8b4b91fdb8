/*
 * Central asset table for the game, filled in the inspector: sounds, prefabs, UI sprites, body
 * skins and weapons. Refresh publishes this instance and its Sounds and Prefabs groups through the
 * static The registry. It runs from Awake, OnValidate and Update, which ExecuteInEditMode also
 * lets run in the editor, so those statics are set without entering play mode. Other code reads
 * assets through The.resources, The.sounds and The.prefabs, and looks up skins and weapons by
 * name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

[ExecuteInEditMode]
public class ResourceManager : MonoBehaviour
{
    public Environment debugEnvironment;
    public bool autoFillAssetLists;

    public UIAssets ui = new UIAssets ();


    public Sounds sounds = new Sounds ();

    public Prefabs prefabs = new Prefabs ();


    /// <summary>
    /// The names of these skin assets are the keys GetSkinElementByName matches.
    /// </summary>
    public List<BodySkin> skinElemnets = new List<BodySkin> ();
    /// <summary>
    /// Index 0 is the weapon CharacterSlot gives every preview pawn, so this list must not be empty
    /// when selection slots wake.
    /// </summary>
    public List<Weapon> weapons = new List<Weapon> ();

    public void Awake ()
    {
        Refresh ();
    }

    public void OnValidate ()
    {
        Refresh ();
    }

    void Update ()
    {
        Refresh ();
    }

    /// <summary>
    /// Assigning the references each call is cheap and repeatable, and it re-sets them whenever
    /// they have been cleared.
    /// </summary>
    void Refresh ()
    {
        The.resources = this;
        // The shortcuts hold the same group objects as these fields, so The.sounds.jump and
        // The.resources.sounds.jump read the same entry.
        The.sounds = sounds;
        The.prefabs = prefabs;
    }


    /// <summary>
    /// Linear search comparing Unity object names exactly. The first match wins when two skins
    /// share a name, and null comes back when none matches, so callers must handle null.
    /// </summary>
    public BodySkin GetSkinElementByName (string skinName)
    {
        foreach (var item in skinElemnets) {
            if (item.name == skinName) {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Same lookup for weapons: exact name, first match, null if absent.
    /// </summary>
    public Weapon GetWeaponByName (string weaponName)
    {
        foreach (var item in weapons) {
            if (item.name == weaponName)
                return item;
        }
        return null;
    }

    /// <summary>
    /// Serializable so the inspector shows it as a foldout; the Header attributes only group its
    /// fields there.
    /// </summary>
    [Serializable]
    public class Prefabs
    {
        [Header ("Platforms")]
        public Platform basicPlatform;
        public CrumblingPlatform crumblingPlatform;
        public SpikePlatform spikePlatform;
        public PressurePlate pressurePlate;

        [Header ("Effects")]
        public GameEffect damageEffect;
        public GameEffect wallHitParticles;
        public GameEffect landSoftParticles;
        public GameEffect landHardParticles;
        public GameEffect footstepParticles;
        public GameEffect jumpParticles;
        public GameEffect jumpTrail;
        public GameEffect ledgeGrabParticles;
        public GameEffect equipEffect;
        public GameEffect blockMoveParticles;

        public GameEffect preSpawnEffect;
        public GameEffect spawnEffect;

        public FlyGem flyGem;

        [Header ("Gore")]
        public GoreEffect spikedBlood;
        public GoreEffect simpleBloodSpurt;

        [Header ("Pawns")]
        public DummyPawn uiPawnDummy;
        public Player player;
        public Enemy[] enemies;

        [Header ("Items")]
        public GameObject revivePotion;

    }



    [Serializable]
    public class Sounds
    {
        public AudioClip errorSound;

        [Header ("Player")]
        public AudioGroup jump;
        public AudioGroup ledgeGrab;
        public AudioGroup ledgeGrabEmpty;
        public AudioGroup ledgeClimb;
        public AudioGroup footsteps;
        public AudioGroup landSoft;
        public AudioGroup landHard;
        public AudioGroup landDeath;
        public AudioGroup bump;
        public AudioGroup falling;
        public AudioGroup pawnSpiked;
        public AudioGroup pawnSliced;
        public AudioGroup roll;
        public AudioGroup sliding;
        public AudioGroup pawnSlashed;
        public AudioGroup respawn;
        public AudioGroup skid;

        [Header ("Items")]
        public AudioGroup collectGem;
        public AudioGroup collectPotion;
        public AudioGroup collectKey;
        public AudioGroup gemExplosion;

        [Header ("Weapons")]
        public AudioGroup drawSword;
        public AudioGroup holsterSword;
        public AudioGroup swordSwish;

        [Header ("Mechanisms")]
        public AudioGroup movingObject;
        public AudioGroup movingObjectStop;
        public AudioGroup buttonPress;
        public AudioGroup gateOpenClick;
        public AudioGroup gateCloseFast;
        public AudioGroup trampoline;
        public AudioGroup finishDoorsOpening;

        [Header ("Traps")]
        public AudioGroup platformCrumble;
        public AudioGroup platformCrash;
        public AudioGroup platformFall;
        public AudioGroup spikes;
        public AudioGroup slicer;

        [Header ("Jingles")]
        public AudioGroup winJingle;
        public AudioGroup deathJingle;

        [Header ("UI")]
        public AudioGroup click;
        public AudioGroup shopTabClick;
        public AudioGroup shopLockedClick;
        public AudioGroup shopRandom;
        public AudioGroup unlockSkin;
        public AudioGroup selectHero;
        public AudioGroup chooseHero;
        public AudioGroup reviveUse;
        public AudioGroup levelSkipUse;


    }

    [Serializable]
    public class UIAssets
    {
        [Header ("Buttons")]
        public Sprite disabledButton;
        public Button blueButton;
        public Button greenButton;
        public Button purpleButton;
        public Button yellowButton;
        public Button redButton;

        [Header ("Icons")]
        public Sprite currency;
        public Sprite currencyDisabled;
        public Sprite facebookIcon;
        public Sprite instagramIcon;
        public Sprite twitterIcon;

        /// <summary>
        /// Sprite pair for a button's up and pressed states.
        /// </summary>
        [Serializable]
        public class Button
        {
            public Sprite normalSprite;
            public Sprite pressedSprite;
        }
    }
}
