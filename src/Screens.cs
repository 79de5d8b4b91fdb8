using UnityEngine;

public class ReviveScreen : MenuScreen
{
	public enum Type
	{
		Revive,
		SkipLevel
	}

	public Type type;
	internal bool used;

	public void Use()
	{
		// One use per offer; GameUI.GameOver resets used.
		if (used)
			return;
		used = true;
		if (type == Type.Revive)
			The.gameLogic.Revive();
		else
			The.gameLogic.GotoNextLevel();
	}

	public void WatchAd()
	{
		Ads.ShowRewardedAd(adType.revive);
	}

	public void UsePotion()
	{
		if (Var.revivePotionCount > 0)
		{
			// The potion is spent and saved before the revive or skip.
			Var.revivePotionCount--;
			Var.Save();
			Use();
		}
	}
}

public class GemRewardScreen : MenuScreen
{
	public void AddAdGems()
	{
		The.gameUI.RewardGems();
	}

	public void WatchAd()
	{
		// GameUI.RewardGems hides this again.
		The.gameUI.blockerRect.gameObject.SetActive(true);
		Ads.ShowRewardedAd(adType.getGems);
	}
}

public class GameOverScreen : GemRewardScreen
{
}

public class ShopMenu : GemRewardScreen
{
}

public class OptionsMenu : MonoBehaviour
{
	public GameObject removeAdsButton;

	void Awake()
	{
		The.optionsMenu = this;
	}

	void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		removeAdsButton.SetActive(Var.adsEnabled);
	}
}

public class ControlsUI : MonoBehaviour
{
	void Awake()
	{
		The.controlsUI = this;
	}

	public void Press(BoyControlButton.Type type, bool down)
	{
		// Only sets the hero's flags; Player.Update acts on them in its next frame.
		switch (type)
		{
			case BoyControlButton.Type.Left:
				The.player.pressingLeft = down;
				break;
			case BoyControlButton.Type.Right:
				The.player.pressingRight = down;
				break;
			case BoyControlButton.Type.Jump:
				The.player.pressingJump = down;
				break;
			case BoyControlButton.Type.Attack:
				The.player.pressingAttack = down;
				break;
		}
	}
}
