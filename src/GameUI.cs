/*
 * Holds the scene's UI and switches it through a run: main menu, controls during play, the revive
 * or game-over screen, the shop, the loading bar, a full-screen fader and gem rewards. Fades and
 * the loading bar run as coroutines on unscaled time, so they keep moving when the time scale is
 * zero. Only one fade runs at a time. RestartSequence fades to black and then reloads the active
 * scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameUI : MonoBehaviour
{
	public MenuScreen mainMenuScreen;
	public CharacterSelectionScreen charSelectScreen;
	public GameOverScreen gameOverScreen;
	public ReviveScreen secondChanceScreen;
	public ShopMenu shopMenu;
	public MenuScreen rateUs;
	public GameObject top;
	public RectTransform blockerRect;
	public Canvas canvas;
	public Text errorText;
	public Text integrationText;
	public Image loadingBar;
	public GameObject loadingScreen;
	public Image fader;
	public Text scoreText;
	public Text levelText;
	public GameObject shopNotification;
	public ControlsUI controls;
	public Transform leftSide;
	public Transform rightSide;
	public Transform gemTarget;
	internal bool shopOpen;
	Coroutine fade;

	void Awake()
	{
		The.gameUI = this;
	}

	public IEnumerator MoveLoadingBarTo(float target)
	{
		float from = loadingBar.fillAmount;
		float t = 0;
		while (t < 1)
		{
			t = Mathf.Min(1, t + Time.unscaledDeltaTime / 0.2f);
			// t*t*(3-2t) is smoothstep, slow at both ends and halfway at t 0.5; t reaches 1 after
			// 0.2 s, so the bar ends exactly on target.
			loadingBar.fillAmount = Mathf.Lerp(from, target, t * t * (3 - 2 * t));
			yield return null;
		}
	}

	public void FadeToGame()
	{
		loadingScreen.SetActive(false);
		Fade(0);
	}

	public void FadeToBlack()
	{
		Fade(1);
	}

	void Fade(float target)
	{
		// Stopping the running fade keeps two sequences from fighting over the fader; the new fade
		// starts from whatever alpha was reached.
		if (fade != null)
			StopCoroutine(fade);
		fade = StartCoroutine(FadeSequence(target));
	}

	IEnumerator FadeSequence(float target)
	{
		Color c = fader.color;
		float t = 0;
		while (t < 1)
		{
			t = Mathf.Min(1, t + Time.unscaledDeltaTime / 0.25f);
			// Lerps from the alpha captured at the start, so a fade always takes 0.25 s; e.g. from
			// 0.6 to 0 the alpha is 0.3 at t 0.5.
			fader.color = new Color(c.r, c.g, c.b, Mathf.Lerp(c.a, target, t));
			yield return null;
		}
	}

	public void RefreshArcGraphics()
	{
		levelText.text = "Level " + Var.currentLevel;
	}

	public void SetupShopNotification()
	{
		shopNotification.SetActive(Var.score > 0);
	}

	public void ClickFeedback(AudioGroup group)
	{
		Audio.PlayClip(group);
	}

	public void RefreshScore(bool animate)
	{
		scoreText.text = Var.score.ToString();
	}

	public void ShowIntegrationLoading(string message)
	{
		integrationText.text = message;
		MenuScreen.Open("IntegrationLoading", true);
	}

	public void StartGame()
	{
		mainMenuScreen.Close(true);
		controls.gameObject.SetActive(true);
	}

	public void GameOver(GameOverType type, bool secondChance, ReviveScreen.Type secondChanceType)
	{
		controls.gameObject.SetActive(false);
		// With a second chance, the revive screen opens reset to unused; otherwise the revive
		// screen is closed and only the game-over screen opens.
		if (secondChance)
		{
			secondChanceScreen.type = secondChanceType;
			secondChanceScreen.used = false;
			MenuScreen.Open(secondChanceScreen, true);
		}
		else
		{
			secondChanceScreen.Close(true);
			MenuScreen.Open(gameOverScreen, true);
		}
	}

	public void Revive()
	{
		secondChanceScreen.Close(true);
		gameOverScreen.Close(true);
		controls.gameObject.SetActive(true);
		FadeToGame();
	}

	public IEnumerator RestartSequence()
	{
		FadeToBlack();
		yield return new WaitForSecondsRealtime(0.3f);
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void OpenShop()
	{
		shopOpen = true;
		MenuScreen.Open(shopMenu, true);
	}

	public void CloseShop()
	{
		shopOpen = false;
		shopMenu.Close(true);
	}

	public void RewardGems()
	{
		The.gameLogic.AddScore(Var.adGemReward);
		blockerRect.gameObject.SetActive(false);
		// The whole reward is added to the score before any of the five gems is spawned.
		for (int i = 0; i < 5; i++)
		{
			FlyGem gem = Instantiate(The.prefabs.flyGem, canvas.transform);
			gem.StartFlying(canvas.transform.position, gemTarget, Random.insideUnitSphere * 300);
		}
	}
}
