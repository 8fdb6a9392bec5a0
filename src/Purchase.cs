/*
 * Runs a real-money purchase. Buy stores the product, starts native billing and shows a busy
 * indicator. The billing plugin replies by calling OnPayComplete on this GameObject by name; that
 * method hides the indicator and, on success, grants crystals or gold, refreshes the player info
 * GUI, shows the success prefab and reports the payment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProductInfo
{
	public ProductType type;
	public int count;
	public string productId;
	public float rmb;
	public float dollar;
	public float mc;
	public int extra;
}

public class Purchase : MonoBehaviour 
{
	public GameObject purchaseSuccess;
	public GameObject purchaseFailed;
	/// <summary>
	/// Holds the product between Buy and the asynchronous OnPayComplete reply.
	/// </summary>
	ProductInfo m_Product;
	
	public bool CanPurchase()
	{
		return PurchaseEnable();
	}
	
	public void Buy( ProductInfo info )
	{
		m_Product = info;
		Pay ();
	}

	void DeliverProduct( ProductInfo info )
	{
		List<RewardItem> rewards = new List<RewardItem>();
		RewardItem reward = new RewardItem();
		if ( info.type == ProductType.Crystal )
			reward.type = RewardItem.Type.Crystal;
		if ( info.type == ProductType.Gold )
			reward.type = RewardItem.Type.Gold;
		reward.count = info.count;										
		rewards.Add( reward );
		
		Rewards.RewardPlayer( rewards );
		GameEventMgr.Fire (GameEventType.GUI_PLAYER_INFO_UPDATE);

		Instantiate( purchaseSuccess );

		GameAnalytics.Pay(info.rmb, info.productId, info.count);
	}
	
	bool PurchaseEnable()
	{
		return true;
	}
	
	private void Pay()
	{
		CmBillingAndroid.Instance.DoBilling( m_Product.rmb < 30.0f, true, m_Product.productId, "0123456789ABCDEF", gameObject.name, "OnPayComplete");
		GO.Get<GlobalUI>().ShowIndicator( string.Empty );
	}
	
	void OnPayComplete(string result)
	{
		GO.Get<GlobalUI>().HideIndicator();

		string[] datas = result.Split('|');
		// The reply is split on '|', and a second field equal to "1" counts as success.
		if ( "1" == datas[1] )
		{
			DeliverProduct( m_Product );
		}
		else
		{
			Logger.Log("Purchase failed: " + result);
			Instantiate( purchaseFailed );
		}
	}
}
