/*
 * Plays the coin pickup sound and adds one coin when a money manager exists, then counts the coin
 * as received in either case.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class AddMoney : MonoBehaviour
{
    public void AddOneMoney()
    {
        if (MoneyManager.Instance)
        {
            MasterAudio.PlaySound("pickup_coin");
            MoneyManager.Instance.AddMoney(1);
        }      
       MoneyGiver.Instance.ReceivedMoney++;
    }
}
