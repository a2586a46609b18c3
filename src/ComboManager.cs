/*
 * Fires combos by type, applies their rewards and shows a summary once a run of combos is joined.
 * OnCombo looks up the ComboObject for a type and lets it decide whether it fires, then spawns
 * stars and effects, heals the player, records the combo and raises OnComboFired. JoinCombos later
 * adds the recorded multipliers to the ComboCombinator, shows a localized text picked by how many
 * combos were recorded and empties the list. The localized texts are rebuilt at Start and on every
 * language change, and CheckConsecutiveCuts fires a combo when two cuts in a row hit pieces of the
 * same parent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using AdvancedInspector;
using I2.Loc;

[AdvancedInspector(true)]
public class ComboManager : MonoBehaviour 
{
    [Serializable]
    public class ComboDictionary : UDictionary<ComboInfo.ComboType, ComboObject> { }

    /// <summary>
    /// Static, so every listener hears combos from any manager; it is raised only after a combo
    /// fired and its rewards were applied.
    /// </summary>
    public static Action<ComboObject, ComboInfo.ComboType> OnComboFired;

    [SerializeField]
    Color[] combosColor;
    [SerializeField]
    Color comboBreakColor;
    [SerializeField]
    string[] combosLocalizationTags;
    /// <summary>
    /// Parallel to combosLocalizationTags and indexed by JoinCombos; it is null until Start runs.
    /// </summary>
    string[] localizedCombosTexts;
    
    [SerializeField]
    ComboDictionary comboDict = new ComboDictionary();
    [Tooltip("Should combos be disabled (won't be fired and give points)")]
    [SerializeField]
    bool disableAllCombos;
    public ComboDictionary Combos { get { return comboDict; } }
    [SerializeField]
    ComboMeter comboMeterScript;
    public ComboMeter ComboMeterScript { get { return comboMeterScript; } }

    /// <summary>
    /// Starts at 0 and then holds the parent id of the last sliced piece passed to
    /// CheckConsecutiveCuts.
    /// </summary>
    int previouslySlicedObjectID;
    [Tooltip("Should combos give points when fired?")]
    [SerializeField]
    bool combosGivePoints = true;
    /// <summary>
    /// Combos recorded since the last JoinCombos call; only combos that actually fired are added.
    /// </summary>
    List<ComboInfo> currentCombos = new List<ComboInfo>();
    Vector3 prevPos;
    StringBuilder stringBuilder = new StringBuilder ();

    [SerializeField]
    WindowText windowComboTextPopUp;

    public bool DisableAllCombos { get { return disableAllCombos; } set { disableAllCombos = value; } }
    
    void Start () 
    {
        LocalizationManager.OnLocalizeEvent += RebuildLocalization;
        RebuildLocalization();
    }

    void OnDestroy ()
    {
        LocalizationManager.OnLocalizeEvent -= RebuildLocalization;
    }

    void RebuildLocalization()
    {
        // A new array each time, so a change in the tag count between rebuilds leaves no stale
        // slots.
        localizedCombosTexts = new string[combosLocalizationTags.Length];

        for (int i = 0; i < combosLocalizationTags.Length; i++)
        {
            localizedCombosTexts[i] = ScriptLocalization.Get("Combos/" + combosLocalizationTags[i]);
        }
    }

    public void OnCombo(ComboInfo.ComboType comboType, Vector3 positionToSpawnStars)
    {
        if (DisableAllCombos)
            return;
		
        // Types with no entry in the dictionary are ignored without error.
        if(comboDict.ContainsKey(comboType))
        {
            ComboObject comboObj = comboDict[comboType];
            bool comboFireSuccessfull = comboObj.OnCombo();
            // The position is stored even when the combo then declines to fire.
            prevPos = positionToSpawnStars;

            if (comboFireSuccessfull == false)
                return;

            // Spawns at least one star: a combo with multiplier 0 still gives 1, one with 3 gives
            // 3.
            CustomGameManager.Instance.StarsModuleRef.SpawnStars(Mathf.Max(1, comboObj.Info.MultiplerForCombo), prevPos, comboType.ToString());

            if (comboObj.ComboEffectEnabled)
            {
                CustomGameManager.Instance.SpawnComboPrefab(prevPos);
            }
            
            CustomGameManager.Instance.PointsManager.Heal(comboObj.Info.HealFactor);

            // Heal particles appear 15 units above the combo position, one particle per point
            // healed.
            if (comboObj.Info.HealFactor != 0)
                BladesManager.Instance.SpawnHeal (prevPos + Vector3.up * 15, comboObj.Info.HealFactor);

            currentCombos.Add(comboObj.Info);

            if (OnComboFired != null)
                OnComboFired(comboObj, comboType);
        }
    }

    public void OnComboBreak()
    {
        windowComboTextPopUp.Close(false);
    }

    public void AddComboPoints(int points)
    {
        if (combosGivePoints)
            CustomGameManager.Instance.PointsManager.AddPoints(points);
    }

    public void JoinCombos()
    {
        int length = 0;
        int totalMultipler = 0;
        int totalMoney = 0;

        // The loop counter doubles as the combo count, so after the loop length equals
        // currentCombos.Count.
        for (length = 0; length < currentCombos.Count; length++)
        {
            //calculate summary points for combos
            totalMultipler += currentCombos[length].MultiplerForCombo;
            totalMoney += currentCombos[length].MoneyForCombo;
        }
		
        // With no recorded combos nothing changes, not even the combinator.
        if (length == 0)
            return;
		
        // A single recorded combo shows no text, but its multiplier is still added below.
        if (length > 1)
        {
            length -= 2;//first combo = start slashing

            // The color follows the combo count like the text, clamped to the last color.
            int colorIndex = length;
            colorIndex = Mathf.Clamp(colorIndex, 0, combosColor.Length - 1);
            // Two combos pick text 0 and three pick text 1; counts beyond the arrays reuse the
            // last text and color.
            length = Mathf.Clamp(length, 0, localizedCombosTexts.Length - 1);

            windowComboTextPopUp.Show(localizedCombosTexts[length], combosColor[colorIndex]);

            DarkTonic.MasterAudio.MasterAudio.PlaySound("combo");
        }
        else
        {
            //if only combo is base cut, display nothing
        }

        // Adds the sum of every recorded multiplier, whether or not a text was shown.
        CustomGameManager.Instance.PointsManager.ComboCombinator.AddComboMultipler(totalMultipler);
        
        currentCombos.Clear();
    }

    public void CheckConsecutiveCuts(SliceableObject _slicedObject)
    {
        // Compares against the previous cut before overwriting it, so the first cut after a
        // different parent never fires.
        if (_slicedObject.SlicedSprite.ParentInstanceID == previouslySlicedObjectID)
        {
            OnCombo(ComboInfo.ComboType.CONSECUTIVE_CUTS, _slicedObject.Position);
        }
        previouslySlicedObjectID = _slicedObject.SlicedSprite.ParentInstanceID;
    }
}
