/*
 * Handles in-app purchases on Android through the IABAndroid plugin and tracks whether a purchase
 * can start. Start subscribes to the manager events and asks whether billing is available.
 * BillingSupportedEvent uses the reply to enable buying, MakePaiement starts a purchase by item
 * index, and the purchase events clear the busy flag. On success, the matching item is granted
 * through MB_PersistentData. Restore and its two events set m_restoreOk, which callers read and
 * reset through GetRestored and SetRestored, and Update clears status messages after
 * m_messageTimeMax seconds.
 */
using UnityEngine;

public class MB_StoreKit : MonoBehaviour 
{
	public string[]			m_iPhoneItemsID;				//	iPhone's item ID
	/// <summary>
	/// Product ids listed by item index. MakePaiement sends from this list and
	/// PurchaseSucceededEvent searches it, so its order must match the item numbers that
	/// MB_PersistentData.ItemPurchased receives.
	/// </summary>
	public string[]			m_iandroidItemsID;				//	iAndroid's item ID

	public string			m_androidPublicKey = string.Empty;

	public float 			m_messageTimeMax = 3.0f;		//	Time delay before a message dissapear.

	private float			m_timer = 0.0f;					//	Timer for message.
	
	private string			m_message = string.Empty;		//	Message to display for some time.
	
	private bool			m_canMakePayments = false;		//	True if the device can make payement
	private bool			m_productsReceived = false;		//	True if the device has received product
	private bool			m_productBuying = false;		//	True if a product is being bought at that moment
	private bool			m_restoreOk = false;			//	True if everything has been restored ok.

	private GameObject		m_storeKit = null;

	/***************************Start, Destroy Functions***************************/

	public void Start()		//--------------------------------------------------------  Start ( )
	{
		m_storeKit = Utility_Misc.FindChildByName(transform, "StoreKit");
		
		// Only the object that holds the MB_PersistentData singleton, or any object while none
		// exists, adds the manager, subscribes and initialises billing with the public key.
		if(MB_PersistentData.m_instance == null || MB_PersistentData.m_instance == GetComponent<MB_PersistentData>())
		{
			m_storeKit.AddComponent<IABAndroidManager>();

			IABAndroidManager.billingSupportedEvent += BillingSupportedEvent;
			IABAndroidManager.purchaseFailedEvent += PurchaseFailedEvent;
			IABAndroidManager.purchaseCancelledEvent += PurchaseCancelledEvent;
			IABAndroidManager.purchaseSucceededEvent += PurchaseSucceededEvent;
			IABAndroidManager.transactionRestoreFailedEvent += TransactionRestoreFailedEvent;
			IABAndroidManager.transactionsRestoredEvent += TransactionsRestoredEvent;
		
			IABAndroid.init(m_androidPublicKey);
			IABAndroid.startCheckBillingAvailableRequest();
		}
	}

	public void OnDestroy()		//--------------------------------------------------------  OnDestroy ( )
	{
		// Unsubscribes only on the object that holds the singleton, which is the object that
		// subscribed in Start once the singleton exists.
		if(MB_PersistentData.m_instance == GetComponent<MB_PersistentData>())
		{
			IABAndroidManager.billingSupportedEvent -= BillingSupportedEvent;
			IABAndroidManager.purchaseFailedEvent -= PurchaseFailedEvent;
			IABAndroidManager.purchaseCancelledEvent -= PurchaseCancelledEvent;
			IABAndroidManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
			IABAndroidManager.transactionRestoreFailedEvent -= TransactionRestoreFailedEvent;
			IABAndroidManager.transactionsRestoredEvent -= TransactionsRestoredEvent;
		}
	}

	public void SetMessage(string str)		//--------------------------------------------------------  SetMessage ( )
	{
		m_message = str;
		m_timer = 0.0f;
	}

	public bool IsBuying()		//--------------------------------------------------------  IsBuying ( )
	{
		return m_productBuying;
	}
	
	
	public bool GetRestored()		//--------------------------------------------------------  GetRestored ( )
	{
		return m_restoreOk;
	}

	public void SetRestored(bool val)		//--------------------------------------------------------  SetRestored ( )
	{
		m_restoreOk = val;
	}

	public void Restore()		//--------------------------------------------------------  Restore ( )
	{
		IABAndroid.restoreTransactions();
	}
	
	/***************************Analid Functions***************************/

	public void BillingSupportedEvent(bool isSupported)		//--------------------------------------------------------  BillingSupportedEvent ( )
	{
		SetMessage("BillingSupported : " + isSupported);
		
		// The same flag enables both payments and products, so billing support alone lets CanBuy
		// return true whenever no purchase is running.
		m_canMakePayments = isSupported;
		m_productsReceived = isSupported;
		m_productBuying = false;
	}

	public void PurchaseFailedEvent(string error)		//--------------------------------------------------------  PurchaseFailedEvent ( )
	{
		SetMessage("An error occurred during the purchase.");
		m_productBuying = false;
	}
	
	public void PurchaseCancelledEvent(string error)		//--------------------------------------------------------  PurchaseCancelledEvent ( )
	{
		SetMessage("Purchase cancelled.");
		m_productBuying = false;
	}
	
	/// <summary>
	/// Maps the returned product id back to its index using the first match. For example, an id
	/// equal to m_iandroidItemsID[2] calls ItemPurchased(2). An id not in the list grants nothing,
	/// but the busy flag is still cleared.
	/// </summary>
	public void PurchaseSucceededEvent (string id)		//--------------------------------------------------------  PurchaseSucceededEvent ( )
	{
		string[] itemsID = m_iandroidItemsID;
		
		SetMessage ("Purchase successful. Thank you!");
		
		for(int i = 0 ; i < itemsID.Length ; i++)
		{
			if(id == itemsID[i])
			{
				MB_PersistentData.m_instance.ItemPurchased(i);
				break;
			}
		}
		
		m_productBuying = false;
	}
	
	public void TransactionRestoreFailedEvent (string error)		//--------------------------------------------------------  TransactionRestoreFailedEvent ( )
	{
		SetMessage("RestoreTransactionsFailed.");
		m_restoreOk = false;
	}
	
	public void TransactionsRestoredEvent ()		//--------------------------------------------------------  TransactionsRestoredEvent ( )
	{
		SetMessage("RestoreTransactionsFinished.");
		m_restoreOk = true;
	}

	
	/// <summary>
	/// Does nothing unless CanBuy is true. Once a purchase starts, m_productBuying blocks further
	/// purchases until a purchase event or a new billing-supported event clears it.
	/// </summary>
	public void MakePaiement(int item)		//--------------------------------------------------------  MakePaiement ( )
	{
		if(CanBuy())
		{
			m_productBuying = true;
			IABAndroid.purchaseProduct(m_iandroidItemsID[item]);
		}
	}

	public bool CanBuy ()		//--------------------------------------------------------  CanBuy ( )
	{
		return m_canMakePayments && m_productsReceived && !m_productBuying;
	}

	/***************************Update***************************/

	public void Update()		//--------------------------------------------------------  Update ( )
	{
		if(m_message.Length > 0)
		{
			m_timer += Time.deltaTime;
			if(m_timer >= m_messageTimeMax)
				SetMessage(string.Empty);
		}
	}

	public void OnGUIDisplay()		//--------------------------------------------------------  OnGUIDisplay ( )
	{
	}
}
