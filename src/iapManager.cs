/*
 * Drives an unlock purchase through the Google in-app billing plugin and reports each outcome to
 * an IapMenu. ConnectToStore asks for the price, Purchase buys, restore asks for owned items, and
 * plugin events answer each call. Handlers are attached in OnEnable, which Unity runs before
 * Start, while Start binds the service and finds the menu. The binding is dropped on pause and
 * rebuilt on resume. In the editor, coroutines fake the store's answers after a delay.
 */
using UnityEngine;
using System.Collections;

public class IapManager: MonoBehaviour
{
	string[] idList;
	Controller controller;
	IapMenu iapMenu;

	// Use this for initialization
	void Start ()
	{
        Debug.Log("IapManager :: start");
		GoogleInAppBillingBinding.init();
		GoogleInAppBillingBinding.bindService();
		controller=GameObject.Find("Controller").GetComponent<Controller>();
		// The menu is the IapMenu on entry 5 of MenuSelect's menuList under MenusGroup, and every
		// handler below reports to it.
		iapMenu = GameObject.Find("MenusGroup").GetComponent<MenuSelect>().menuList[5].GetComponent<IapMenu>();
		// idList holds one product id, so 0 is the only index Purchase accepts; any other index
		// throws IndexOutOfRangeException.
		idList = new string[]{"unlock"};
		
    }
	
	void OnEnable()
	{
		GoogleInAppBillingListener.googleOnPurchasedSuccessEvent+= OnPurchaseSuccess;
		GoogleInAppBillingListener.googleOnPurchasedFailedEvent += OnPurchaseFailure;
		GoogleInAppBillingListener.onGoogleQueryingForItemsAvailableForPurchaseSuccessEvent += OnItemsAvailableRequestSuccess;
		GoogleInAppBillingListener.onGoogleQueryingForItemsAvailableForPurchaseFailedEvent += OnItemsAvailableRequestFailure;
		GoogleInAppBillingListener.onQueryingForPurchasedItemsSuccessEvent += OnPurchasedItemsRequestSuccess;
		GoogleInAppBillingListener.onQueryingForPurchasedItemsFailedEvent += OnPurchasedItemsRequestFailure;
	}
	
	void OnDisable()
	{
        GoogleInAppBillingListener.googleOnPurchasedSuccessEvent -= OnPurchaseSuccess;
        GoogleInAppBillingListener.googleOnPurchasedFailedEvent -= OnPurchaseFailure;
        GoogleInAppBillingListener.onGoogleQueryingForItemsAvailableForPurchaseSuccessEvent -= OnItemsAvailableRequestSuccess;
        GoogleInAppBillingListener.onGoogleQueryingForItemsAvailableForPurchaseFailedEvent -= OnItemsAvailableRequestFailure;
        GoogleInAppBillingListener.onQueryingForPurchasedItemsSuccessEvent -= OnPurchasedItemsRequestSuccess;
        GoogleInAppBillingListener.onQueryingForPurchasedItemsFailedEvent -= OnPurchasedItemsRequestFailure;
    }

	public void ConnectToStore()
	{
		GoogleInAppBillingBinding.queryingForItemsAvailableForPurchase(idList);

		if (Application.isEditor)
		{
            // In the editor, a fixed price reaches StoreInfo after 5 seconds, in addition to any
            // plugin response.
            StartCoroutine(TestDelay());
        }
	}

	IEnumerator TestDelay()
	{
		yield return new WaitForSeconds(5f);
		iapMenu.StoreInfo("$2.99");
	}
	
	public void Purchase(int index)
	{
		GoogleInAppBillingBinding.purchaseItem("Unlock", idList[index]);
	
	if (Application.isEditor)
		{
			// In the editor, purchaseSuccess is called after 3 seconds regardless of the plugin.
			StartCoroutine(TestDelayIAP());
		}
	}

	IEnumerator TestDelayIAP()
	{
		yield return new WaitForSeconds(3f);
		iapMenu.purchaseSuccess();
	}
	
	public void restore()
	{
		GoogleInAppBillingBinding.queryingForPurchasedItems();
	}
	
	
	void OnPurchaseSuccess( GoogleInAppBillingListener.GooglePurchasedData purchaseData )
	{
        Debug.Log("OnPurchaseSuccess");
		
		// A null or empty sku is only logged; the menu gets no success or failure call for it.
		if( purchaseData.sku == string.Empty || purchaseData.sku == null )
		{
			Debug.Log ("NULL data received.");
		}
		else
		{
			Debug.Log("purchaseData, sku: "+ purchaseData.sku
			          +", state: "+ purchaseData.purchaseState
			          +", id: "+ purchaseData.orderID
			          +", package: "+ purchaseData.packageName
			          +", time: "+purchaseData.purchaseTime
			          +", ( "+ purchaseData.developerPayLoad + " )"
			          );

            // The achievement is recorded before the menu hears of the purchase.
            AchScript.achievementDone(AchList.upgrade);
           iapMenu.purchaseSuccess();

		}
	}
	
	void OnPurchaseFailure( bool isBillingError, int errorCode )
	{
		Debug.Log("OnPurchaseFailure, errorCode: " + errorCode + ", isBillingError: " + isBillingError);

            // A billing error with code 7 is handled as a successful purchase; every other failure
            // passes its code as text to Failed.
            if(isBillingError && errorCode == 7)
            {
                iapMenu.purchaseSuccess();
            }
            else
            {
                iapMenu.Failed(errorCode+"");
            }
	}
	
	void OnItemsAvailableRequestSuccess( GoogleInAppBillingListener.GoogleAvailableProduct availableProduct )
	{
        Debug.Log("OnItemsAvailableRequestSuccess, sku: " + availableProduct.sku + ", price: " + availableProduct.price);
        
            iapMenu.StoreInfo(availableProduct.price);

	}
	
	void OnItemsAvailableRequestFailure(int errorCode)
	{
		Debug.Log("OnItemsAvailableRequestFailure: " + errorCode);
		// Store query failures pass the error code as text to ConnectingFailed.
		iapMenu.ConnectingFailed(errorCode+"");
    }
	
	void OnPurchasedItemsRequestSuccess( GoogleInAppBillingListener.GooglePurchasedData purchasedProduct )
	{
		Debug.Log("OnPurchasedItemsRequestSuccess");
		if( purchasedProduct.sku == string.Empty || purchasedProduct.sku == null )
		{
			Debug.Log ("NULL data received.");
            // An empty or null sku during restore is reported to the menu as a failed restore.
            iapMenu.restoreFailed("No data received");
		}
		else
		{
			Debug.Log("purchaseData, sku: "+ purchasedProduct.sku
			          +", state: "+ purchasedProduct.purchaseState
			          +", id: "+ purchasedProduct.orderID
			          +", package: "+ purchasedProduct.packageName
			          +", time: "+ purchasedProduct.purchaseTime
			          +", ( "+ purchasedProduct.developerPayLoad + " )"
			          );



            // Only the sku matching idList[0] restores the unlock; other non-empty skus are logged
            // and nothing else happens.
            if (purchasedProduct.sku == idList[0])
            {
                iapMenu.restoreSuccessful();
            }

		}
	}
	
	void OnPurchasedItemsRequestFailure( int errorCode )
	{
		Debug.Log("OnPurchasedItemsRequestFailure: " + errorCode);
		iapMenu.restoreFailed(errorCode+"");
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		print ("game pause status " + pauseStatus);
		
		// The service is unbound while paused; resuming repeats Start's init and bind calls.
		if(pauseStatus){
			GoogleInAppBillingBinding.unbindService();
		}
		else{
			GoogleInAppBillingBinding.init();
			GoogleInAppBillingBinding.bindService();
		}
	}
}
