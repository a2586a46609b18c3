/*
 * Presents health and its changes: a bar, particles for gains and losses, and tweens that warn of
 * low health or mark a heal. PointsManager calls SetHealth after every change, Heal and
 * RemoveHealth for the matching effects, and ShowWindow or HideWindow for the whole panel.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class PointsGUI : MonoBehaviour 
{
	[SerializeField]
	Window pointsWindow;

    [SerializeField]
    EnergyBar bar;
    [SerializeField]
    ParticleSystem healParticles;
    [SerializeField]
    ParticleSystem badParticles;

    [SerializeField]
    TweenCurveBase tweenScaleBad;
    [SerializeField]
    TweenCurveScale tweenScaleGood;
    [SerializeField]
    TweenCurveEnergyBarColor tweenColorGood;

    public void ShowWindow()
	{
        pointsWindow.Show();
	}

	public void HideWindow()
	{	
		pointsWindow.Close (false);
	}

    public void SetHealth(float _current, int _max)
    {
        // The bar's maximum is set to the same value on every call, and then the ratio of current
        // to maximum health is passed in.
        bar.SetValueMax(100000);
        bar.SetValueF(_current / _max);

        // Low health means 30 percent or less but not zero: 25 of 100 plays the warning tween,
        // while 0 of 100 takes the else branch and stops it.
        if(_current / _max <= 0.3f && _current != 0)
        {
            if (tweenScaleGood)
                tweenScaleGood.End(true);

            // Playing only when idle keeps the warning from restarting on every health update.
            if (tweenScaleBad && !tweenScaleBad.IsTweening)
                tweenScaleBad.Play();
        }
        else
        {
            if (tweenScaleBad && tweenScaleBad.IsTweening)
                tweenScaleBad.End(true);
        }
    }

    public void Heal(int amount)
    {
        if (tweenScaleBad)
            tweenScaleBad.End(true);

        if (tweenScaleGood)
        {
            tweenScaleGood.Play();
        }

        if (tweenColorGood)
        {
            // Ended before playing so each heal plays the color tween again.
            tweenColorGood.End(true);
            tweenColorGood.Play();
        }

        if (healParticles != null)
            healParticles.Emit(amount);
    }

    public void RemoveHealth(int amount)
    {
        if (badParticles != null)
            badParticles.Emit(amount);
    }
}
