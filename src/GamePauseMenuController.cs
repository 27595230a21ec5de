/*
 * Pause-menu controller. It hands any submenu off to a single global modal and locks its own
 * buttons while that modal is open. Resume hides the cursor, unpauses the GameManager and closes
 * the modal. Quit hands control to the scene's IntakeMenuController.
 */
using UnityEngine;

public class GamePauseMenuController : MenuController {
    public MenuActionPair resumeAction;
    public MenuActionPair quitAction;
	
	public override void OnMenuChanged(MenuNode menu){
		if (menu == null){
			return;
		}
		// Opens a modal only if none is open yet. If a modal already exists, a change to another
		// menu is ignored and the buttons keep their current state.
		if (this.menu.menuId != menu.id && !Settings<GlobalHudSettings>.Instance.hasModal){
			Settings<GlobalHudSettings>.Instance.LaunchModal(menuNode, menu);
			foreach (MenuButton button in buttons){
				button.enabled = false;	
			}
		}	
		else if (this.menu.menuId == menu.id){
			foreach (MenuButton button in buttons){
				button.enabled = true;	
			}
		}
	}
	
	public override void OnActionSelected(MenuActionNode action){
		// Checks both actions rather than using else, so an id that matches both runs both
		// branches.
		if (resumeAction.actionId == action.id){
			Settings<GlobalHudSettings>.Instance.HideCursor();
			( FindObjectOfType(typeof(GameManager)) as GameManager).Unpause();
			Settings<GlobalHudSettings>.Instance.HideModal();
		}
		
		if (quitAction.actionId == action.id){
			// Looked up on each quit, so a missing intake menu only logs and leaves the pause menu
			// as it is.
			IntakeMenuController intake = ( FindObjectOfType(typeof(IntakeMenuController)) as IntakeMenuController );
			
			if (intake==null){
				Debug.Log("No menu controller.");
				return;
			}
			intake.Show();
		}
	}
}
