using UnityEngine;

/// <summary>
/// Modal info for a spot monster. Fight answers the callback with true and closes; close only
/// closes, so no fight starts.
/// </summary>
public class BattleMonsterInfoUI : ModelUI
{
	public MapMonster monster;
	public MessageBoxCallback callback;
	public UIButton fightButton;
	public UIButton closeButton;
	public SpriteText levelLabel;
	public GameObject bossMark;

	private bool m_Closed = false;

	void OnEnable()
	{
		LockInput();
	}

	void OnDisable()
	{
		UnlockInput();
	}

	// BattleSelectUI sets monster and callback right after Instantiate, before Start.
	void Start()
	{
		fightButton.SetValueChangedDelegate(OnTapFight);
		closeButton.SetValueChangedDelegate(OnTapClose);
		levelLabel.Text = monster.level.ToString();
		if (bossMark != null)
		{
			bossMark.SetActiveRecursively(monster.boss);
		}
	}

	private void OnTapFight(IUIObject uo)
	{
		if (m_Closed)
		{
			return;
		}
		m_Closed = true;
		Destroy(gameObject);
		if (callback != null)
		{
			callback(true);
		}
	}

	private void OnTapClose(IUIObject uo)
	{
		m_Closed = true;
		Destroy(gameObject);
	}
}
