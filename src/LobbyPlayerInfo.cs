/*
 * Shows one lobby player's upper-cased name and level, hiding the row when the name is null or
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyPlayerInfo : MonoBehaviour
{
	[SerializeField]
	private Text playerName;

	[SerializeField]
	private Text level;

	public Text PlayerName
	{
		get
		{
			return playerName;
		}
		set
		{
			playerName = value;
		}
	}

	public Text LevelName
	{
		get
		{
			return level;
		}
		set
		{
			level = value;
		}
	}

	public void Set(string playerName, int level)
	{
		base.gameObject.SetActive(!string.IsNullOrEmpty(playerName));
		// A null name still writes an empty string, so the hidden row keeps no old name.
		this.playerName.text = (playerName ?? string.Empty).ToUpper();
		this.level.text = level.ToString();
	}
}
