using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using GameAnalyticsSDK;

/// <summary>
/// Controls game logic.
/// </summary>
public class GameLogic : MonoBehaviour 
{	
	#region ---- Variables ----
	public GameMode mode;
	public GameOverType gameOverType;
		
	[ReorderableAttribute, Header("Levels")]
	public Level[] levels;
    internal Level currentLevel;
	public UnlockedPatterns[] LateLevelPatterns; //each element will unlock patterns starting after X number of levels passed, and former unlocked patterns will remain active

	public string[] tutorialPatterns; //patterns which are shown at the beginning of the first tutorial level

	[Header("Progression values")]
	public int[] Next10LvlMinDiff;
	public int[] Next10LvlMaxDiff;
	public int[] randomLevelLength;
	public FullEnvironment[] randomEnvironments;

	[Header("Physics")]
	public LayerMask waterLayer;
	public LayerMask solidLayers;

	[ReorderableAttribute, Header("Misc")]
	public List<SkinTier> skinTiers = new List<SkinTier>();

	public BodySkin defaultHeadSkin;
	public BodySkin defaultTorsoSkin;
	public BodySkin defaultLegsSkin;
	public Weapon defaultWeapon;
	 
	//many variables for the many lists of stuff.
	internal TilePiece[] tiles = new TilePiece[0];
	internal Block[] blocks = new Block[0];
	internal Platform[] platforms = new Platform[0];
	internal Ledge[] ledges = new Ledge[0];
	internal Trigger[] triggers = new Trigger[0];
	internal List<Pawn> pawns = new List<Pawn>();
	internal List<Enemy> enemies = new List<Enemy>();
	internal List<Pattern> activePatterns = new List<Pattern>();
	internal List<Pattern> leftoverPatterns = new List<Pattern>();
	internal List<Pattern> generatedPatterns = new List<Pattern>();
	internal List<Pattern> shuffleBag = new List<Pattern>();
	internal Pattern currentPattern;
	internal int puzzleAmount = 1;
	[HideInInspector] public int currentPuzzleAmount = -1;
	public static List<Pattern> sprintPieces = new List<Pattern>();
	public static bool patternsLoaded;
	public static Pattern[] allPatterns;
	internal bool loadingScreen;
	internal float startPosition;
	internal float levelProgress;
	internal float endPoint;
	internal int currentManualIndex;
	[HideInInspector] public int difficulty;
	System.Random random;
	bool firstRunEver;
	Coroutine timeScaleCoroutine;
	internal bool reviving;
	internal bool cutscene;
	#endregion
	
	#region ---- Default functions ----
	void Awake() 
	{
		//set global instance
		The.gameLogic = this;
		//target 120 fps for a smooth experience
		Application.targetFrameRate = 120;
		Var.interstitialTried = false;
		
		//initialize variables
		Var.Load();

		if(Var.firstRunInSession)
			StartCoroutine(Var.GetRemoteSettings(Time.time));

		Rennotra.Prefs.LoadGameSettings();
		random = new System.Random(Var.currentLevel);
		firstRunEver = Var.firstRunEver;
	}
	
	void Start()
	{
		SetGameMode(GameMode.MainMenu);

		if(Var.firstRunInSession)
			Var.needsTutorial = CheckIfTutorialNeeded();

		StartCoroutine(this.LoadingSequence());
		Var.canRevive = true;
			
		if(Var.firstRunInSession)
		{
			if(Var.hadSuccessfulLogin)
				SocialSystem.SocialLogIn(false);
            TelbetorPromo.InitTelbetor();

            if (Var.firstRunInSession) {
                Heyzap.HeyzapAds.SetGdprConsent(TelbetorPromo.IsTelbetorGdprOptin());
            }

            Ads.StartAds();

			if (Var.adsEnabled)
			{
                //check if country requires gdpr consent
                bool isGDPRcheckRequired = TelbetorPromo.IsTelbetorCountryGdpr();
                //if we are first run we only open gdpr popup for eu player and send requests for others
                if (Var.firstRunEver)
                {
                    if (isGDPRcheckRequired)
                        TelbetorPromo.OpenTelbetorGdprWindow();
                }
                else
                {
                    //request a promo
                    TelbetorPromo.RequestTelbetorPromo();
                }
            }

			if (HadUpdate())
			{
				Var.heroChosen = true;
			}
			
			Var.firstRunEver = false;
			
			Var.Save();
		}
	}

	public static bool HadUpdate()
	{
		if (Var.firstRunEver)
			return false;

		if(Var.versionNumber == null)
			return true;
		
		if(Var.versionNumber == string.Empty)
		{
			Var.Save();
			return true;
		}
		return false;
	}
	#endregion

	#region ---- Main functions ----
	IEnumerator LoadingSequence()
	{
		loadingScreen = true;
		Time.timeScale = 0;
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSecondsRealtime(0.25f);
		yield return The.gameUI.StartCoroutine(The.gameUI.MoveLoadingBarTo(0.1f));

		//loading all patterns is just the first step
		if (!patternsLoaded)
		{
			if (!SceneManager.GetSceneByName("Patterns").isLoaded)
			{
				AsyncOperation load = SceneManager.LoadSceneAsync("Patterns", LoadSceneMode.Additive);
				while (!load.isDone)
				{
					yield return null;
				}
			}
			
			yield return The.gameUI.StartCoroutine(The.gameUI.MoveLoadingBarTo(0.2f));

			//let's set up the patterns
			GameObject[] patternSceneObjects = SceneManager.GetSceneByName("Patterns").GetRootGameObjects();
			allPatterns = patternSceneObjects[0].GetComponentsInChildren<Pattern>(true);

			foreach (GameObject go in patternSceneObjects)
			{
				go.SetActive(false);
			}

			foreach (Pattern p in allPatterns)
			{
				p.gameObject.SetActive(false);
				if(p.type == Pattern.Type.RunPiece)
				{
					sprintPieces.Add(p);
				}
			}
			
			DontDestroyOnLoad(patternSceneObjects[0]);
			SceneManager.UnloadSceneAsync("Patterns");
			patternsLoaded = true;
		}
		The.finishDoor = null;
		GotoSpecificLevel(Var.currentLevel, false);
		difficulty = GetMaxDifficulty(Var.currentLevel);
		activePatterns = GetActivePatterns();
		leftoverPatterns = GetLeftoverPatterns();
		if(leftoverPatterns.Count > 0 && currentLevel.progressionType == Level.ProgressionType.Random)
			FillShuffleBag(leftoverPatterns);
		else
			FillShuffleBag(activePatterns);

		yield return The.gameUI.StartCoroutine(The.gameUI.MoveLoadingBarTo(0.4f));
		GenerateCurrentLevelPatterns();
		
		if(Var.firstRunInSession)
		{
			yield return The.gameUI.StartCoroutine(The.gameUI.MoveLoadingBarTo(0.85f));
			while (Time.realtimeSinceStartup - startTime < Var.minLoadingTime)
			{
				yield return null;
			}
		}
		
		yield return The.gameUI.StartCoroutine(The.gameUI.MoveLoadingBarTo(1));
		yield return new WaitForSecondsRealtime(0.25f);
		
		bool createEnemy= false;
		if (Var.currentLevel > 3 && Random.value < 0.05f || Var.currentLevel == 3 || HadUpdate())
			createEnemy = true;
		if (createEnemy)
		{
			Enemy anEnemy = The.resources.prefabs.enemies [Random.Range (0, The.resources.prefabs.enemies.Length)];
			The.enemy = Instantiate (anEnemy, Vector3.zero, Quaternion.identity);
			The.enemy.SetDirection(Pawn.Direction.Left, true);
			The.enemy.canInteract = false;
		}
		
		foreach(Pawn pawn in this.pawns) //needed to freeze player, then the spawning is possible with snap to position
		{
			pawn.isKinematic = true; 
		}

		Time.timeScale = 1;
		The.gameUI.top.SetActive(true);
		MenuScreen.Open(The.gameUI.mainMenuScreen, true);
		The.gameUI.mainMenuScreen.anim.Play("Opened");

		
		if (!Var.heroChosen)
		{	
			MenuScreen.Open(The.gameUI.charSelectScreen, true);
			The.gameUI.charSelectScreen.anim.Play("Opened");
		}
		else if (HadUpdate())
		{
			UnlockSkinElement(SkinElement.Type.Head, this.defaultHeadSkin.name);
			UnlockSkinElement(SkinElement.Type.Torso, this.defaultTorsoSkin.name);
			UnlockSkinElement(SkinElement.Type.Legs, this.defaultLegsSkin.name);
		}
		
		The.gameUI.RefreshArcGraphics();
		The.gameUI.FadeToGame();

		if (The.enemy)
			The.enemy.SnapToPosition(this.generatedPatterns[0].transform.position + new Vector3(14, 0, 0)); 
		The.player.SnapToPosition(this.generatedPatterns[0].transform.position + new Vector3(5.5f, 0, 0));
		The.player.startXPos = The.player.transform.position.x;
		
		foreach (Pawn pawn in this.pawns)
		{
			pawn.isKinematic = false;
		}
		this.loadingScreen = false;

		if(Var.needsRateUs)
		{
			MenuScreen.Open(The.gameUI.rateUs, true);		
			Var.needsRateUs = false;
		}
		
		if(Var.needsNativeRate)
		{
			Var.needsNativeRate = false;
		}
		
		yield return null;
		
		The.gameUI.SetupShopNotification();
		
		//Fade in music/audio
		float t = 0;
		while(t < 1)
		{
			t += Time.deltaTime*2;
			The.world.ambientSource.volume = Mathf.Lerp(0, 1, t);
			yield return null;
		}
	}
	#endregion

	#region ---- Helper functions ----
    public int GetLevelLength (int level)
    {
		return randomLevelLength[Mathf.Max(0, (level - levels.Length) % randomLevelLength.Length)];
    }

	public bool CheckIfTutorialNeeded () 
	{
		long lastTime = long.Parse(PlayerPrefs.GetString("lastSessionTime", "-1"));

		if(lastTime == -1 || Var.currentLevel == 1) // first session, or first level, means tutorial, save the dates.
		{
			//Save the time for later sessions.
			PlayerPrefs.SetString("lastSessionTime", System.DateTime.Now.ToFileTime().ToString());
			PlayerPrefs.Save();
			return false;
		}
		else
		{
			//return true if the last session was 7 or more days ago
			long timeDiff = (System.DateTime.Now.ToFileTime() - lastTime) / 10000000;
			float hours = timeDiff / 3600.0f;
			return hours >= 168.0f;
		}
	}
	
	//uses the next 10 levels' difficulty values if we have not created that level yet
	public int GetMinDifficulty (int level)
	{
		if (level < levels.Length)
			return currentLevel.minDifficulty;
		else
			return Next10LvlMinDiff[Mathf.Max(0, (level - levels.Length) % Next10LvlMinDiff.Length)];
	}
	
	public int GetMaxDifficulty (int level)
	{
		if (level < levels.Length)
			return currentLevel.maxDifficulty;
		else
			return Next10LvlMaxDiff[Mathf.Max(0, (level - levels.Length) % Next10LvlMaxDiff.Length)];
	}
	
	//returns all new patterns we just unlocked with the new level, then adds all patterns that match current difficulty
	//patterns which just got out of the difficulty range are not added
	List<Pattern> GetActivePatterns()
	{
		List<Pattern> newActivePatterns = new List<Pattern>();
		
		foreach (UnlockedPatterns element in LateLevelPatterns)
		{
			if (Var.currentLevel >= element.UnlockPatternsAtLevel)
			{
				foreach (string name in element.PatternsToUnlock)
				{
					Pattern p = GetPatternByName(name);
					if (p == null)
						Debug.LogError("pattern: \"" + name + "\" not found!");
					else
						newActivePatterns.Add(p);
				}
			}
		}

		foreach (Pattern p in allPatterns)
		{
			if (p.difficulty >= GetMinDifficulty(Var.currentLevel) && p.difficulty <= GetMaxDifficulty(Var.currentLevel) && p.isPuzzle)
				newActivePatterns.Add(p);
		}

		return newActivePatterns;
	}

	void FillShuffleBag(List<Pattern> patternList)
	{
		this.shuffleBag =  new List<Pattern>();
		foreach(Pattern p in patternList)
		{
			this.shuffleBag.Add(p);
		}
	}
	
	void LateUpdate()
	{
		LevelPatternCulling();
		RefreshLevelProgress();
	}
	
	public void RefreshLevelProgress()
	{	
		levelProgress = Mathf.InverseLerp(startPosition, Var.levelLength, The.player.transform.position.x);
	}
	
	//At the end of the level we save whichever patterns the player didn't reach so they could show up at the next level
	//this way we make sure we show all rare patterns, but there is a difficulty issue here
	/// <summary>
	/// Gets the leftover patterns.
	/// </summary>
	/// <returns>The leftover patterns.</returns>
	internal List<Pattern> GetLeftoverPatterns()
	{
		List<Pattern> leftoverPatterns = new List<Pattern>();
		if(Var.remainingFillBag.Count > 0)
		{
			foreach(string s in Var.remainingFillBag)
			{
				Pattern p = GetPatternByName(s);
				if (p != null && activePatterns.Contains(p))
					leftoverPatterns.Add(p);
			}
		}
		
		Debug.Log("leftover pattern count: " + leftoverPatterns.Count());
		
		return leftoverPatterns;
	}

	public List<string> GetLeftoverPatternNames()
	{
		List<string> names = new List<string>();
		
		foreach(Pattern p in shuffleBag)
		{
			names.Add(p.gameObject.name);
			Debug.Log(p.gameObject.name);
		}
		
		Debug.Log("leftover pattern count: " + names.Count);
		
		return names;
	}

	//Frustum culling is for the weak, we take manual controls
	void LevelPatternCulling()
	{
		if (The.gameCamera.type == GameCamera.Type.XLock)
			return;
		
		float pos = The.player.transform.position.x;
		
		foreach (Pattern pattern in generatedPatterns)
		{
			if (!pattern) 
				continue;
			
			if (pos > pattern.transform.position.x)
			{	
				if(pos < pattern.endPoint.position.x)
				{
					if(currentPattern != pattern)
					{
						currentPattern = pattern;
						if(pattern.enemies.Length > 0)
							The.player.DrawWeapon(true);
						else
							The.player.HolsterWeapon(true);
					}
				}
			}
			
			float leftBorder = The.gameCamera.worldLeftSide - 5;
			float rightBorder = The.gameCamera.worldRightSide + 5;

            // check if any corners are in the frustum
            if (rightBorder > pattern.transform.position.x && rightBorder < pattern.endPoint.position.x
                    || leftBorder > pattern.transform.position.x && leftBorder < pattern.endPoint.position.x
                    || pattern.endPoint.position.x > leftBorder && pattern.endPoint.position.x < rightBorder
                    || pattern.endPoint.position.x > leftBorder && pattern.endPoint.position.x < rightBorder)
            {
                if (!pattern.gameObject.activeSelf)
                    pattern.gameObject.SetActive(true);
            }
            else
            {
                if (pattern.gameObject.activeSelf)
                    pattern.gameObject.SetActive(false);
            }
		}
	}
	
	void GenerateCurrentLevelPatterns ()
	{
		if (!currentLevel)
		{
			Debug.LogError ("There's no current level, we can't generate any patterns without one :(");
			return;
		}
		
		Vector3 levelEndPos = Vector3.zero;
		Pattern newPattern = null;
		Pattern generatedPattern = null;
		//used to make sure player revives only once
		Var.reviveSpawned = false;
		
		switch (currentLevel.progressionType)
		{
			case Level.ProgressionType.Random:
				
				int seed;
				float levelLength = GetLevelLength(Var.currentLevel);
				bool tutorial = true;
				while (levelEndPos.x < levelLength)
				{

					if(currentPuzzleAmount == -1) //always a free first level
					{
						newPattern = sprintPieces[0];
						currentPuzzleAmount = 0;
					}
					else
					{
						if(Var.needsTutorial && Var.currentLevel != 1 && tutorial == true)
						{
							foreach(string s in tutorialPatterns)
							{
								newPattern = GetPatternByName(s);
								Pattern tutorialPattern = GeneratePattern(newPattern, 0, levelEndPos);
								generatedPatterns.Add(tutorialPattern);
								levelEndPos += tutorialPattern.GetEndPoint(0);
							}
							levelLength += levelEndPos.x;
							tutorial = false; //to make the length work
							continue;
						}
						
						if(currentPuzzleAmount < puzzleAmount)
						{
							newPattern = GetRandomPuzzlePattern();
							currentPuzzleAmount ++;
							if(newPattern == null)
							{
								Debug.LogError("Couldn't initialize a pattern for some reason :/");
								newPattern = sprintPieces[Random.Range(0, sprintPieces.Count)];
							}
						}
						else
						{
							newPattern = sprintPieces[Random.Range(0, sprintPieces.Count)];
							currentPuzzleAmount = 0;
						}
					}
					
					seed = random.Next();
					generatedPattern = GeneratePattern(newPattern, seed, levelEndPos);
					generatedPatterns.Add(generatedPattern);
					levelEndPos += generatedPattern.GetEndPoint(seed);
				}
				
				break;
			case Level.ProgressionType.Manual:
				
				// generate start (0)
				seed = random.Next();
				newPattern = GetPatternByName(currentLevel.startPatterns[0]);
				generatedPattern = GeneratePattern(newPattern, seed, levelEndPos);
				generatedPatterns.Add(generatedPattern);
				levelEndPos += generatedPattern.GetEndPoint(seed);

				if(Var.needsTutorial && Var.currentLevel != 1) // generate the tutorial patterns
				{
					foreach(string s in tutorialPatterns)
					{
						newPattern = GetPatternByName(s);
						generatedPattern = GeneratePattern(newPattern, 0, levelEndPos);
						generatedPatterns.Add(generatedPattern);
						levelEndPos += generatedPattern.GetEndPoint(0);
					}
				}
				// generate puzzles (1 to n)
				for (int i = 1; i < currentLevel.startPatterns.Length; i++)
				{
					currentPuzzleAmount++;
					string patternName = currentLevel.startPatterns [i];
					newPattern = GetPatternByName(patternName);
					seed = random.Next();
					generatedPattern = GeneratePattern(newPattern, seed, levelEndPos);
					generatedPatterns.Add(generatedPattern);
					levelEndPos += generatedPattern.GetEndPoint(seed);
				}
				
				break;
			default:
				break;
		}
		
		//generate end
		Pattern endPattern = GeneratePattern(GetPatternByName(currentLevel.endPattern), random.Next(), levelEndPos);
		generatedPatterns.Add(endPattern);
		
		Var.levelLength = levelEndPos.x + endPattern.GetComponentInChildren<FinishDoor>().transform.localPosition.x;
		
		tiles = The.world.GetComponentsInChildren<TilePiece>();
		platforms = The.world.GetComponentsInChildren<Platform>();
		blocks = The.world.GetComponentsInChildren<Block>();
		ledges = The.world.GetComponentsInChildren<Ledge>();
		triggers = The.world.GetComponentsInChildren<Trigger>();
		
		foreach (TilePiece tile in tiles)
		{
			tile.Setup();
		}
		
		foreach (TilePiece tile in tiles)
		{
			tile.Generate();
		}
		
		foreach (TilePiece tile in tiles)
		{
			tile.LateGenerate();
		}
		
		The.world.BatchWorld();
	}
	
	public Pattern GeneratePattern (Pattern targetPattern, int seed, Vector3 spawnPos)
	{
		if (!currentLevel || targetPattern == null) 
			return null;

		Pattern newPattern = Instantiate (targetPattern, spawnPos, Quaternion.identity);
		newPattern.gameObject.name = targetPattern.gameObject.name;
		newPattern.transform.SetParent (The.world.transform);
		newPattern.gameObject.SetActive (true);
		
		newPattern.Generate(seed, this.difficulty);
		
		return newPattern;
	}
	
	Pattern GetRandomPuzzlePattern()
	{
		if (!currentLevel)
			return null;
		
		if (shuffleBag.Count == 0)
		{
			FillShuffleBag(activePatterns);
		}
		
		int selection = random.Next() % shuffleBag.Count;
		Pattern result = shuffleBag [selection];			
		shuffleBag.Remove (result);
		
		return result;				
	}
	
	Pattern GetManualPattern()
	{
		if (currentManualIndex >= currentLevel.startPatterns.Length)
			return null;
		
		int currentIndex = currentManualIndex;				
		currentManualIndex++;		
		return GetPatternByName(currentLevel.startPatterns[currentIndex]);
	}

	string GetRandomPatternName(string[] patternArray)
	{
		return patternArray[Random.Range(0, patternArray.Length)];
	}
	
	public Pattern GetPatternByName(string patternName)
	{
		foreach (Pattern pattern in allPatterns)
		{
			if (pattern.gameObject.name == patternName)
			{
				return pattern;
			}
		}

		return null;
	}
	
	public void StartGame()
	{
		AnalyticsEvent.LevelStart(Var.currentLevel);
		
		if(Var.currentLevel == 1)
			AnalyticsEvent.TutorialStart();
		
		Var.firstRunInSession = false; //virtually killing first run

		StartCoroutine(StartGameCutscene());
	}
	
	IEnumerator StartGameCutscene()
	{
		if (The.enemy)
		{
			cutscene = true;

			The.enemy.isKinematic = false;
			The.enemy.SetDirection(Pawn.Direction.Right);
			yield return new WaitForSeconds(0.1f);
			The.enemy.SwitchState(Pawn.State.Running);
			while (The.enemy.torsoSkin.skinnedRenderers[0].isVisible)
				yield return null;
			
			Destroy(The.enemy.gameObject);
		}
		else //otherwise we still wait for a little to make sure the player doesn't accidentally hit something
			yield return new WaitForSeconds(0.3f);
		
		The.gameUI.StartGame();
		SetGameMode(GameMode.Gameplay);
		The.player.SwitchGroundState();
		cutscene = false;
	}
	
	public void RestartGame()
	{
		The.gameUI.StartCoroutine(The.gameUI.RestartSequence());
		TelbetorPromo.RemoveTelbetorSquare();
	}
	
	public void SetGameMode(GameMode targetMode)
	{
		if (targetMode == this.mode)
			return;
		
		this.mode = targetMode;
		
		switch (this.mode)
		{
			default: break;
			
			case GameMode.None: 
				break;
			
			case GameMode.MainMenu:
				this.gameOverType = GameOverType.None;
				break;
			
			case GameMode.Gameplay:
				this.gameOverType = GameOverType.None;
				break;
			
			case GameMode.GameOver: 
				break;
		}
	}
	
	public void GameOver(GameOverType targetType)
	{
		if (this.gameOverType == targetType)
			return;
		

		this.gameOverType = targetType;
		float waitTime = 1.5f;
		
		switch (this.gameOverType)
		{
			default: break;
			
			case GameOverType.None:
				break;
				
			case GameOverType.Death:
				
				Var.deathsInLevel ++;
				Var.runsSinceRevivePotion ++;	
				
			switch(The.player.deathType)
			{
				default: break;

				case Pawn.DeathType.None: 
					break;
				
				case Pawn.DeathType.Generic: 
					break;
				
				case Pawn.DeathType.Spikes: 
					waitTime = 0.7f;
					break;
				
				case Pawn.DeathType.Slicer: 
					waitTime = 0.7f;
					break;
				
				case Pawn.DeathType.Landing: 
					waitTime = 0.7f;
					break;
				
				case Pawn.DeathType.Falling: 
					waitTime = 1.7f;
					break;
				
				case Pawn.DeathType.Fight: 
					waitTime = 1.7f;
					break;
			}

			//gather the random variations of the current pattern for analytics
			string randomVars = string.Empty;
			foreach (SpawnRandomObjects element in The.gameLogic.currentPattern.GetComponentsInChildren<SpawnRandomObjects>(true))
			{
				GameObject obj = element.prefabList[element.prefabIndex];
				if (obj != null)
				{
					randomVars += obj.name + " ";
				}
				else
				{
					randomVars += "null ";
				}
			}

			int level = Var.currentLevel;
			Dictionary<string, object> analyticsEventParams = new Dictionary<string, object> ();
			analyticsEventParams.Add ("pattern", The.gameLogic.currentPattern.name);
			analyticsEventParams.Add ("difficulty", The.gameLogic.difficulty);
			analyticsEventParams.Add ("variations", randomVars);

			AnalyticsEvent.LevelFail (level, analyticsEventParams);

			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Level " + Var.currentLevel.ToString(), "Percent completed " + ((int)(The.gameLogic.levelProgress*100)), "Pattern " + The.gameLogic.currentPattern.name); 
				break;
				
			case GameOverType.Win:
				
				Var.runsSinceRevivePotion ++;	
				
				if (The.player.state == Pawn.State.Running)
					The.player.SwitchState(Pawn.State.Standing);
				
				waitTime = 1.5f;

				Var.collectedObjects = new List<CollectedObject>();
				AnalyticsEvent.LevelComplete (Var.currentLevel);
				
				if(Var.currentLevel == 1)
				{	
					AnalyticsEvent.TutorialComplete();
					Var.needsRateUs = true;
				}
				if(Var.currentLevel == 20)
					Var.needsNativeRate = true;

				GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Win", "Level " + Var.currentLevel.ToString(), "Deaths " + Var.deathsInLevel.ToString());
				break;
		}
		
		SetGameMode(GameMode.GameOver);
		StartCoroutine(GameOverSequence(targetType, waitTime));

		Var.Save();
	}
	
	IEnumerator GameOverSequence(GameOverType type, float waitTime)
	{
		bool secondChanceGranted = false;
		bool isTutorialLevel = Var.currentLevel <= 1;
		ReviveScreen.Type secondChanceType = ReviveScreen.Type.Revive;

		switch (type)
		{
			default: break;
			
			case GameOverType.None:
				break;
				
			case GameOverType.Death:	
				yield return new WaitForSeconds(0.5f);
				
				if(isTutorialLevel)
					Revive();
				else
				{
					if(Var.canRevive)
					{
						bool skipLevelOffer = false;
						//Checking out where we can present a free revive option
						if(Ads.IsHeyzapAdAvailable() || Application.isEditor)
							skipLevelOffer = true;
						else
							Heyzap.HZIncentivizedAd.Fetch();

						//does the player have the required number of deaths for the skip level, and is it available
						if((Var.deathsInLevel == Var.maxDeathsInLevel || (Var.deathsInLevel > Var.maxDeathsInLevel && Rennotra.Math.Math.IsInteger((Var.deathsInLevel - Var.maxDeathsInLevel) / Var.reviveDeathPeriod))) && skipLevelOffer)
						{
							secondChanceGranted = true;
							secondChanceType = ReviveScreen.Type.SkipLevel;
						}
						//Is the player after the minimum amount of revive %?
						else if(The.gameLogic.levelProgress > Var.minRevivePercentage)
						{
							//Is the player able to revive with an ad or with a revive potion?
							if(Ads.IsHeyzapAdAvailable() || Var.revivePotionCount > 0)
							{
								secondChanceGranted = true;
								secondChanceType = ReviveScreen.Type.Revive;
							}
						}
					}
					if(!secondChanceGranted)
						GameOverAdTest();
				}

				break;
				
			case GameOverType.Win:

				GameSound winSound = Audio.PlayClip(The.sounds.winJingle); 
				if(winSound && winSound.source)
					DontDestroyOnLoad(winSound.gameObject);
				
				if(Var.adsEnabled)
				{
					yield return new WaitForSeconds(The.sounds.winJingle.GetClip().length - 0.4f);
					The.gameLogic.GotoNextLevel(0);
					if(Var.interstitialTried)
					{
						Social.ReportScore(Var.currentLevel, Var.leaderboardAndroid, null);
					}
					else if(!isTutorialLevel)
						Ads.TryInterstitial(); //don't view interstitials in first level
				}
				else
					yield return new WaitForSeconds(0.8f);
				
				Ads.CheckTelbetorSquare();
				
				break;
		}
		
		yield return new WaitForSeconds(waitTime);
		
		switch (type)
		{
			default: break;
			
			case GameOverType.None:
				break;
				
			case GameOverType.Death:
				
				if(!isTutorialLevel)
					The.gameUI.GameOver(type, secondChanceGranted, secondChanceType);

				break;
				
			case GameOverType.Win:
				
				if(!Var.adsEnabled)
					The.gameLogic.GotoNextLevel();

				break;
		}
	}
	
	public void GameOverAdTest()
	{
		//try an interstitial if none was tried yet
		if(!Var.interstitialTried)
			Ads.TryInterstitial();
	}
	
	public void CancelRevive()
	{
		Var.canRevive = false;
		GameOverAdTest();
		StartCoroutine(CancelReviveSequence());
	}
	
	IEnumerator CancelReviveSequence()
	{
		yield return new WaitForSeconds(0.25f);
		The.gameUI.GameOver(GameOverType.Death, false, ReviveScreen.Type.Revive);
	}
	
	public void Revive()
	{
		Var.canRevive = false;
		reviving = true;
		StartCoroutine(ReviveSequence());
	}
	
	IEnumerator ReviveSequence()
	{
		The.gameUI.FadeToBlack();
		
		yield return new WaitForSecondsRealtime(0.4f);
		
		float origPos = The.player.transform.position.x;
		//Find the previous checkpoint
		Vector2 spawnPos = The.player.transform.position;
		bool checkpointFound = false;
		
		while (checkpointFound == false)
		{
			spawnPos.x --;
			
			for (int i = generatedPatterns.Count - 1; i > 0; i--)
			{
				Pattern pattern = generatedPatterns[i];
				
				if (pattern.transform.position.x > origPos)
					continue;
				
				if (pattern.type == Pattern.Type.RunPiece)
				{
					if (spawnPos.x <= pattern.transform.position.x + 3)
					{
						spawnPos = new Vector2(pattern.transform.position.x + 3, pattern.transform.position.y);
						checkpointFound = true;
						break;
					}
				}
			}
			
			if (spawnPos.x <= 3)
			{
				spawnPos = new Vector2(3, 0);
				checkpointFound = true;
			}
		}
		
		TilePiece[] tilePieces = The.world.transform.GetComponentsInChildren<TilePiece>(true);
		
		foreach (TilePiece tilePiece in tilePieces)
		{
			tilePiece.Restart();
		}
		
		foreach (Enemy enemy in enemies)
		{	
			enemy.Restart();
		}
		
		The.gameLogic.SetGameMode(GameMode.Gameplay);
		The.player.Revive();
		
		The.player.SnapToPosition(spawnPos);
		The.gameCamera.SwitchType(GameCamera.Type.Normal, false);
		RefreshLevelProgress();
		
		The.gameUI.Revive();
		
		reviving = false;
	}
	
	public void ChangeTimeScale(float target, float duration)
	{
		if (timeScaleCoroutine != null)
			StopCoroutine(timeScaleCoroutine);
		
		timeScaleCoroutine = StartCoroutine(PauseTimeScale(target, duration));
	}
	
	IEnumerator PauseTimeScale(float target, float duration)
	{
		float t = 0;
		float origTimeScale = Time.timeScale;
		
		while (t < 1)
		{
			t += (Time.unscaledDeltaTime / duration);
			Time.timeScale = Mathf.Lerp(origTimeScale, target, t);
			yield return null;
		}
	}
	
	public void UnlockSkinElement(SkinElement.Type type, string skinName)
	{
		switch (type)
		{
			case SkinElement.Type.Head:
				if (!Var.unlockedHeadSkins.Contains(skinName))
					Var.unlockedHeadSkins.Add(skinName);
				break;
			case SkinElement.Type.Torso:
				if (!Var.unlockedTorsoSkins.Contains(skinName))
					Var.unlockedTorsoSkins.Add(skinName);
				break;
			case SkinElement.Type.Legs:
				if (!Var.unlockedLegSkins.Contains(skinName))
					Var.unlockedLegSkins.Add(skinName);
				break;
			case SkinElement.Type.Weapon:
				if (!Var.unlockedWeapons.Contains(skinName))
					Var.unlockedWeapons.Add(skinName);
				break;
			default: break;
		}
		
		Var.Save();
	}
	
	public void AddScore(double amount, bool useAnimation = true)
	{
		Var.score += amount;
		The.gameUI.RefreshScore(useAnimation);
	}
	public void TakeScore(double amount, bool useAnimation = false)
	{
		Var.score -= amount;
		if (Var.score < 0)
			Var.score = 0;
		The.gameUI.RefreshScore(useAnimation);
	}

	public void GotoNextLevel(float delay = 0.5f)
	{
		//report the reached level to the leaderboard
		SocialSystem.OnAddScoreToLeaderborad(Var.currentLevel);

		Var.wonLastRun = true;
		StartCoroutine(GotoNextLevelSequence(delay));
	}
	
	public void GotoPreviousLevel(float delay = 0.5f)
	{
		if (Var.currentLevel <= 1)
			return;
		
		Var.currentLevel --;
		Var.Save();
		GotoSpecificLevel(Var.currentLevel, true);
	}
	
	IEnumerator GotoNextLevelSequence(float delay = 0.5f)
	{
		yield return new WaitForSeconds(delay);

		Var.currentLevel ++;
		Var.deathsInLevel = 0;
		
		Var.remainingFillBag = The.gameLogic.GetLeftoverPatternNames();
		Var.Save();

		GotoSpecificLevel(Var.currentLevel, true);
	}
	
	public void GotoSpecificLevel (Level targetLevel, bool restartScene = true)
	{
        int targetLevelIndex = System.Array.IndexOf (levels, targetLevel);
		LoadLevel (targetLevelIndex + 1);
		if (restartScene)
			RestartGame ();
	}

    public void GotoSpecificLevel(int lvl, bool restartScene = true)
    {
        LoadLevel(lvl);
        if (restartScene)
            RestartGame();
    }

	public static bool IsConnectedToInternet()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
			return false;
		else 
			return true;
	}
	
	private void LoadLevel(int lvl)
	{
		currentLevel = levels[Mathf.Min(levels.Length, lvl) - 1];
		
		Var.currentLevel = lvl;
		
		FullEnvironment envToLoad = currentLevel.environment;
		
		if (envToLoad == null)
		{
            envToLoad = randomEnvironments[Mathf.Max(0, (Var.currentLevel - randomEnvironments.Length) % randomEnvironments.Length)];  
		}
		
		The.world.SetEnvironment(envToLoad);
	}

	#endregion
}
