using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class UITests : IDisposable
{
	readonly string m_dataPath;
	UIController m_ui;
	GameObject m_shield;

	public UITests()
	{
		PlayerLoop.Reset();
		m_dataPath = Path.Combine(Path.GetTempPath(), "UITests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_dataPath);
		Application.persistentDataPath = m_dataPath;
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
		Directory.Delete(m_dataPath, true);
	}

	// ---- the scene: the UI root with its flow Animator, transitioner, input shield and popup manager ----

	void BuildUI()
	{
		GameObject root = new GameObject("UIRoot");
		root.SetActive(false);
		root.tag = "UIRoot";
		Animator animator = root.AddComponent<Animator>();
		animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/UIRoot");
		animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		m_ui = Add<UIController>(root);
		Set(m_ui, "m_animator", animator);
		Set(m_ui, "m_transitioner", Add<UITransitioner>(root));
		Set(m_ui, "m_hud", Add<GarageHud>(Child(root, "HUD")));

		m_shield = Child(root, "Shield");
		m_shield.SetActive(false);
		Set(Add<InputShield>(root), "m_shield", m_shield);

		Add<PopupManager>(Child(root, "Popups"));
		root.SetActive(true);
		m_ui.SetTrigger("Garage");
		PlayerLoop.Step();
	}

	T Screen<T>(string field) where T : UIScreen
	{
		GameObject go = Child(m_ui.gameObject, typeof(T).Name);
		go.SetActive(false);
		T screen = Add<T>(go);
		Set(m_ui, field, screen);
		return screen;
	}

	T Popup<T>() where T : UIScreen
	{
		GameObject go = Child(UnityEngine.Object.FindObjectOfType<PopupManager>().gameObject, typeof(T).Name);
		go.SetActive(false);
		return Add<T>(go);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static void Set(object target, string field, object value)
	{
		FieldInfo f = null;
		for (Type t = target.GetType(); f == null && t != null; t = t.BaseType)
			f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
		f.SetValue(target, value);
	}

	// A component as a scene holds it: empty lists, and a blank engine object in each reference the scene fills with art.
	static T Add<T>(GameObject go) where T : Component
	{
		T component = go.AddComponent<T>();
		for (Type t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.GetValue(component) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					continue;
				if (typeof(IList).IsAssignableFrom(f.FieldType))
					f.SetValue(component, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
				else if (f.FieldType == typeof(GameObject))
					f.SetValue(component, Child(go, f.Name));
				else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Namespace != null && f.FieldType.Namespace.StartsWith("UnityEngine"))
					f.SetValue(component, Child(go, f.Name).AddComponent(f.FieldType));
			}
		return component;
	}

	// ---- the jobs ----

	[Fact]
	public void AForwardTransitionMakesTheTargetCurrentAndCallsItsHooks()
	{
		BuildUI();
		LeaderboardScreen leaderboard = Screen<LeaderboardScreen>("m_leaderboardScreen");
		PrizeTierScreen tiers = Screen<PrizeTierScreen>("m_prizeTierScreen");
		leaderboard.gameObject.SetActive(true);
		m_ui.Transitioner.CurrentScreen = leaderboard;
		int completed = 0;
		m_ui.Transitioner.ScreenTransitionComplete += () => completed++;

		leaderboard.TransitionToLeaderboardTiers();

		Assert.True(m_ui.Transitioner.IsTransitioning);
		Assert.True(tiers.gameObject.activeSelf);
		PlayerLoop.Step();
		Assert.True(m_shield.activeSelf);
		Assert.Same(leaderboard, m_ui.Transitioner.CurrentScreen);

		PlayerLoop.Run(1f);

		Assert.False(m_ui.Transitioner.IsTransitioning);
		Assert.Same(tiers, m_ui.Transitioner.CurrentScreen);
		Assert.False(leaderboard.gameObject.activeSelf);
		Assert.False(m_shield.activeSelf);
		Assert.Equal(1, completed);
	}

	[Fact]
	public void APopupOpenedOverAScreenAndClosedReturnsToIt()
	{
		BuildUI();
		PrizeTierScreen screen = Screen<PrizeTierScreen>("m_prizeTierScreen");
		screen.gameObject.SetActive(true);
		m_ui.Transitioner.CurrentScreen = screen;
		ErrorPopup error = Popup<ErrorPopup>();
		TokenInfoPopUp tokenInfo = Popup<TokenInfoPopUp>();
		PopupManager popups = PopupManager.Instance;
		Profile.PlayerProfile.Tokens.Spend(Profile.PlayerProfile.Tokens.Current, Profile.ProfileCurrency.ChangeType.Spent);

		MelriLor.Core.Singleton<OnlineState>.Instance.ShowOfflineErrorMessage();
		PlayerLoop.Run(0.5f);
		bool bought = PurchaseManager.Instance.PurchaseItem(1, PurchaseManager.Currency.Token, null);
		PlayerLoop.Run(0.5f);

		Assert.False(bought);
		Assert.Same(tokenInfo, popups.TopPopUp);
		Assert.True(tokenInfo.gameObject.activeSelf);
		Assert.False(error.gameObject.activeSelf);

		tokenInfo._Close();
		PlayerLoop.Run(0.5f);
		Assert.Same(error, popups.TopPopUp);
		Assert.True(error.gameObject.activeSelf);
		Assert.False(tokenInfo.gameObject.activeSelf);

		error._Close();
		PlayerLoop.Run(0.5f);
		Assert.Null(popups.TopPopUp);
		Assert.False(popups.IsTransitioning);
		Assert.False(error.gameObject.activeSelf);
		Assert.Same(screen, popups.CurrentUIScreen);
		Assert.True(screen.gameObject.activeSelf);
	}
}
