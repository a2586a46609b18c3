/*
 * Fills in one score line for the game that just finished. The line's type is set in the
 * inspector. RefreshInfo picks that type's statistic from the current game's stats and shows a
 * fixed label, the count, and the count multiplied by a per-type star rate.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PointsLine : MonoBehaviour {

	private enum PointsType {SLICE, NICE_SLICE, COLORIZE, MOUSE};

	[SerializeField]
	private PointsType typeOfPoints;

	[SerializeField] private TextMeshProUGUI description;
	[SerializeField] private TextMeshProUGUI count;
	[SerializeField] private TextMeshProUGUI starsAmount;

	/// <summary>
	/// Stars per counted event. Colorize hits earn 1 and the other types earn 2, so 5 slices show
	/// "5" and "10".
	/// </summary>
	private const int starsForCut = 2;
	private const int starsForNice = 2;
	private const int starsForColorize = 1;
	private const int starsForMouse = 2;

	public void RefreshInfo() {
		switch(typeOfPoints) {
		case PointsType.SLICE :
			Slice();
			break;
		case PointsType.NICE_SLICE :
			NiceSlice();
			break;
		case PointsType.COLORIZE :
			Colorize();
			break;
		case PointsType.MOUSE:
			Mouse();
			break;
		// Every enum value has a case, so the default leaves the labels unchanged.
		default:
			break;
		}
	}

	private void Slice() {
		description.text = "Slice";
		count.text = CustomGameManager.Instance.OneGameStats.slices.ToString();
		starsAmount.text = (CustomGameManager.Instance.OneGameStats.slices * starsForCut).ToString();
	}

	private void NiceSlice() {
		description.text = "NiceSlice";
		count.text = CustomGameManager.Instance.OneGameStats.niceSlices.ToString();
		starsAmount.text = (CustomGameManager.Instance.OneGameStats.niceSlices * starsForNice).ToString();
	}

	private void Colorize() {
		description.text = "Colorize";
		count.text = CustomGameManager.Instance.OneGameStats.colorizedHit.ToString();
		starsAmount.text = (CustomGameManager.Instance.OneGameStats.colorizedHit * starsForColorize).ToString();
	}

	private void Mouse() {
		description.text = "Mouse";
		count.text = CustomGameManager.Instance.OneGameStats.mouseHit.ToString();
		starsAmount.text = (CustomGameManager.Instance.OneGameStats.mouseHit * starsForMouse).ToString();
	}
}
