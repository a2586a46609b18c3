/*
 * Holds the selectable blades, tracks which one is equipped and turns difficulty and time since
 * the last cut into health numbers. One scene instance registers itself in Awake and clears the
 * static reference in OnDestroy, and other code reaches it through Instance. InitializeBlades
 * initializes every BladeObject, then restores the saved choice through SetBlade, which swaps the
 * menu preview model and stores the index in PlayerPrefs. During play, Update grows the time since
 * the last cut and EvaluateHealthMultiplier reads and resets it, so each call measures the gap
 * since the previous call.
 */
using UnityEngine;
using AdvancedInspector;

[AdvancedInspector(true)]
public class BladesManager : MonoBehaviour 
{
	/// <summary>
	/// Top of the difficulty scale; EvaluateHealthRemove divides by it, so inputs from 0 to 16
	/// sample the curve over 0 to 1.
	/// </summary>
	public const int maxDifficulty = 16;

	private static BladesManager instance;

	[SerializeField]
	AnimationCurve difficulty;
	public int CurrentDifficulty;

	[SerializeField]
	AnimationCurve bonusHealPercentage;
	/// <summary>
	/// Unscaled seconds of active play since EvaluateHealthMultiplier last ran; Update adds to it
	/// and that method resets it.
	/// </summary>
	float timeAfterLastCut;


	[SerializeField]
	private int difficultyMultiplier = 150;
	[SerializeField]
	private int cutHealFactor = 2;
	[SerializeField]
	private int spawnHealFactor = 10;
	[SerializeField]
	private int missRemoveHealth = 40;

	[SerializeField]
	ParticleSystem healParticles;
	[SerializeField]
	ParticleSystem missParticles;

	[SerializeField]
	BladeObject[] blades;
	[SerializeField]
	BladeObject defaultBlade;
	BladeObject currentBlade;
	Blade menuBlade;

    float healBonusPercentage = 1;

    public static BladesManager Instance { get { return instance; } }

    public int CutHealFactor { get { return cutHealFactor; } }
	public int SpawnHealFactor { get { return spawnHealFactor; } }
	public int MissRemoveHealth { get { return missRemoveHealth; } }

	private float HealBonusPercentage {
		get {
			return healBonusPercentage;
		}
		set {
			healBonusPercentage = value;
		}
	}

	/// <summary>
	/// Falls back to the first blade when nothing was set yet, so it needs a non-empty Blades
	/// array.
	/// </summary>
	public BladeObject CurrentBlade
	{ 
		get 
		{
			if (currentBlade == null)
			{
				currentBlade = Blades[0];
			}
			return currentBlade; 
		} 
	}

	public BladeObject[] Blades {
		get
		{	
			return blades;
		}
		set { blades = value; }
	}

	void Awake()
	{
		instance = this;
	}

	public void InitializeBlades()
	{
		for (int i = 0; i < blades.Length; i++) {
			blades [i].Initialize ();
		}

		// PlayerPrefs.GetInt returns 0 for a missing key, so a first launch picks the first blade.
		SetBlade (PlayerPrefs.GetInt ("blade"));
	}

	public void SetBlade(int index)
	{
		currentBlade = Blades [index];

		// Only one preview blade lives under this object: the old one is destroyed before the new
		// prefab is instantiated.
		if (menuBlade) {
			Destroy (menuBlade.gameObject);
		}
		
		menuBlade = Instantiate (currentBlade.BladePrefab);
		// Passing false keeps the prefab's local transform relative to this object; the next line
		// then moves it back by the local position of its MenuCameraPosition child.
		menuBlade.gameObject.transform.SetParent (gameObject.transform, false);
		menuBlade.gameObject.transform.position -= menuBlade.MenuCameraPosition.localPosition;

		PlayerPrefs.SetInt ("blade", index);
	}

	public int GetBladeIndex(BladeObject _blade)
	{
        for (int i = 0; i < blades.Length; i++)
        {
            if (blades[i] == _blade)
                return i;
        }

		// A blade that is not in the array gets 0, the same index as the first blade.
		return 0;
	}

	public string[] GetNames()
	{
		string[] names = new string[blades.Length];

		for (int i = 0; i < blades.Length; i++)
		{
			names [i] = blades [i].BladeName;
		}

		return names;
	}

	/// <summary>
	/// Stores the whole-number part as CurrentDifficulty and samples the difficulty curve at input
	/// / 16, scaled by difficultyMultiplier; input 8 with the default multiplier gives
	/// CurrentDifficulty 8 and a result of curve(0.5) * 150.
	/// </summary>
	public float EvaluateHealthRemove(float removeHealthMultiplier)
	{
        CurrentDifficulty = Mathf.FloorToInt(removeHealthMultiplier);
		return difficulty.Evaluate(removeHealthMultiplier / maxDifficulty) * difficultyMultiplier;
	}

	/// <summary>
	/// Samples the bonus heal curve at the seconds since the previous call, then restarts the
	/// count, so a quick second cut reads the curve near 0.
	/// </summary>
	public float EvaluateHealthMultiplier()
	{
		float healthMultiplier = bonusHealPercentage.Evaluate(timeAfterLastCut);
		timeAfterLastCut = 0.0f;
		return healthMultiplier;
	}

	void OnDestroy () 
	{
		instance = null;
	}

	public void SpawnHeal(Vector3 pos, int size)
	{
		healParticles.transform.position = pos;
		healParticles.Emit(size);
	}

	public void SpawnMiss(Vector3 pos, int size)
	{
	}
	
	void Update () {
		// Counts only while both game managers report active play, and uses unscaled time so slow
		// motion and freezes do not slow the count.
		if (CustomGameManager.Instance != null && GameManager.CurrentGameState == GameManager.GameState.PLAYING
			&& CustomGameManager.Instance.GameState == CustomGameManager.GameStates.PLAY) {
			timeAfterLastCut += Time.unscaledDeltaTime;
		}

	}

	/// <summary>
	/// Run from the component's context menu in the editor; each blade clears its own save.
	/// </summary>
	[ContextMenu("Clear save data")]
	public void ClearSave()
	{
		foreach (var blade in blades)
		{
			blade.ClearSave ();
		}
	}
}
