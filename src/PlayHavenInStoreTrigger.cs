/*
 * Watches UI menu changes on GooglePlay and iOS and tracks whether the player has entered or left
 * a store menu. Awake subscribes MenuChanged to UIMenuManager.onUIMenuChanged and OnDestroy
 * unsubscribes, both only on those platforms. wasInStore carries the state from one change to the
 * next.
 */
using UnityEngine;

// sets up events to trigger available new content checks when we enter and leave the store
public class PlayHavenInStoreTrigger : MonoBehaviour 
{
	public UIMenu[] storeMenus;
	public UIMenu[] ignoreChangeMenus;
		
    public void Awake() 
	{
		if( Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS ){
			return;
		}
		
        UIMenuManager.onUIMenuChanged += MenuChanged;
    }

    public void OnDestroy() {
		
		if( Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS ){
			return;
		}
		
        UIMenuManager.onUIMenuChanged -= MenuChanged;
    }

	bool wasInStore = false;
    void MenuChanged( UIMenu newMenu, UIMenu oldMenu )
	{
		if( Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS ){
			return;
		}
		
		bool nowInStore = IsStoreMenu( newMenu );
		
		if( nowInStore && !wasInStore ){
		}
		else if( !nowInStore && wasInStore ){
		}
		
		wasInStore = nowInStore;
	}

	/// <summary>
	/// Determines whether the specified menu is a store menu.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the specified menu is a store menu; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='menu'>
	/// Menu to check.
	/// </param>
	private bool IsStoreMenu( UIMenu menu ){
		for( int i = 0; i < storeMenus.Length; i++ ){
			// Each listed menu is resolved through UIMenuManager.GetUIMenuInstance before
			// comparing it with the menu being checked.
			if( UIMenuManager.GetInstance().GetUIMenuInstance( storeMenus[i] ) == menu ){
				return true;
			}
		}
		
		for( int i = 0; i < ignoreChangeMenus.Length; i++ ){
			if( UIMenuManager.GetInstance().GetUIMenuInstance( ignoreChangeMenus[i] ) == menu ){
				// Menus in ignoreChangeMenus keep the previous state, so opening one from inside
				// the store still counts as being in the store.
				return wasInStore;
			}
		}
		
		return false;
	}
}
