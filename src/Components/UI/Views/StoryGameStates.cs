/*
 * Links gameplay code and the story UI through static events. Callers use StoryMode's static
 * methods, each of which raises one event, and StoryGameView subscribes to the ones it handles.
 * Every event starts with an empty handler, so raising one never needs a null check.
 * ScreenStateHelper is a base class for screen managers and holds the view, a map from screen id
 * to action, and a navigation history.
 */
using System;
using System.Collections.Generic;
using Components.Helpers;
using MarkLight;
using MarkLight.Views.UI;
using Mem;

namespace Components.UI.Views
{
public static class StoryMode
{
	public static event Action OnPlayerDead = () => {};
	public static event Action<string, Action<List<LevelMeta>, int, StoryGameView>> OnDeliverSet = (a, b) => {};
	public static event Action<int, bool> OnLevelButtonViewChange = (a, b) => {};
	public static event Action<LevelItemView> LevelButtonClicked = a => {};
	public static event Action OnLevelFinished = () => {};
	
	public static event Action<int> OnRestartLevel = (a) => {};
	
	public static event Action<int> OnLevelLoad = (i) => {};
	public static event Action OnNextLevelLoading = () => {};
	public static event Action<int> OnLevelReload = (i) => {};
	public static event Action OnPlayerSkinChanged = () => {};
	/// <summary>
	/// As a Func event, GetStars gets only the last subscriber's return value; with just the
	/// default handler it returns 0.
	/// </summary>
	public static event Func<int> OnStarsGathered = () => 0;
	public static event Action<int> OnLocationChanged = (i) => {};

	/// <summary>
	/// The selected level view, shared by all callers and null until something sets it.
	/// </summary>
	public static LevelItemView Current { get; set; }
	public static void DeliverSet(string setname, Action<List<LevelMeta>, int, StoryGameView> callback)
	{
		OnDeliverSet(setname, callback);
	}

	public static void LevelButtonViewChange(int levelId, bool bought)
	{
		OnLevelButtonViewChange(levelId, bought);
	}

	public static void CkickLevelButton(LevelItemView view)
	{
		LevelButtonClicked(view);
	}

	/// <summary>
	/// Withdraws from the soft wallet and returns whether that worked; it raises no event.
	/// </summary>
	public static bool BuyLevel(int cost)
	{
		return Data.CurrencyWallet.GetCurrencyWallet(Data.CurrencyType.Soft).TryWithdraw(cost);
	}

	public static void LoadLevel(int id)
	{
		OnLevelLoad(id);
	}
	
	public static void FinishLevel()
	{
		OnLevelFinished();
	}

	public static void LoadNextLevel()
	{
		OnNextLevelLoading();
	}
	
	public static void ReloadLevel(int id)
	{
		OnLevelReload(id);
	}

	public static void RestartLevel(int id)
	{
		OnRestartLevel(id);
	}

	public static void ChangePlayerSkin()
	{
		OnPlayerSkinChanged();
	}

	public static int GetStars()
	{
		return OnStarsGathered();
	}

	public static void KillPlayer()
	{
		OnPlayerDead();
	}

	public static void ChangeLocation(int locationId)
	{
		OnLocationChanged(locationId);
	}
}

public abstract class ScreenStateHelper<T> where T : View
{
	private readonly T _view;
	private readonly Dictionary<string, Action> _screenBehaviours;
	private readonly FixedHistory<string> _history;
	
	public abstract void SetScreen(string id, bool animate = true, bool disabledHistory = false);

	protected ScreenStateHelper(T view, FixedHistory<string> history)
	{
		_view              = view;
		_screenBehaviours  = new Dictionary<string, Action>();
		_history           = history;
	}

	protected T View
	{
		get
		{
			return _view;
		}
	}

	protected Dictionary<string, Action> ScreenBehaviours
	{
		get
		{
			return _screenBehaviours;
		}
	}

	protected FixedHistory<string> History
	{
		get
		{
			return _history;
		}
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate id, so each screen can register only one behaviour.
	/// </summary>
	protected virtual void AddScreenBehavior(string screenId, Action behaviour)
	{
		_screenBehaviours.Add(screenId, behaviour);
	}


}
}
