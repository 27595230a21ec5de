/*
 * Main menu controller. Like the pause menu, it sends other menus into the global modal while
 * hiding its own objects and buttons, and shows them again when its own menu comes back. It
 * registers itself in GlobalReferenceSettings when initialized. Play, or a challenge, goes through
 * the same order of steps: set leaderboards from the profile's last challenge mode, start the game
 * through GameStarter, then switch the HUD to play state. Quit exits the application.
 */
using UnityEngine;

public class IntakeMenuController : MenuController {
    public Modal modalPrefab;
    private Modal _currentModal;
    public MenuButton[] buttonsToHide;
    public GameObject[] gameObjectsToHide;
    public MenuActionPair quitAction;
    public MenuActionPair pauseMenu;
    public MenuActionPair playAction;
    public GameStarter starter;
	
	public override void Initialize(){
		Settings<GlobalReferenceSettings>.Instance.intakeMenu = this;	
	}
	
    public override void OnMenuChanged(MenuNode menu){
		if (menu == null){
			return;
		}
		// With a modal already open, a change to another menu does nothing.
		if (this.menu.menuId != menu.id && !Settings<GlobalHudSettings>.Instance.hasModal){
			Settings<GlobalHudSettings>.Instance.LaunchModal(menuNode, menu);
			// Hide runs after the modal is launched, so the modal is in place before the main menu
			// disappears.
			Hide();
		}	
		else if (this.menu.menuId == menu.id){
			Show();
		}
	}

	public override void OnActionSelected(MenuActionNode action){
        if (playAction.actionId == action.id) {
            Settings<MenuSettings>.Instance.ClearReferer();
            PlayerProfile profile = ProfileManager.GetCurrentProfile();
            // Must come before StartGame, because PrepareLeaderboard reads this value to choose
            // the boards.
            profile.SetLastChallengeModePlayed(LevelType.Flash);
            StartGame();
        }

        if (quitAction.actionId == action.id) {
            Application.Quit();
        }
	}
	
	public void Hide(){
		// Three levels of hiding: whole objects deactivated, the shared buttons disabled but still
		// visible, and buttonsToHide deactivated completely. Show reverses each.
		foreach (GameObject go in gameObjectsToHide){
			go.SetActive(false);
		}
		foreach (MenuButton button in buttons){
			button.enabled = false;
		}
		foreach (MenuButton button in buttonsToHide){
			button.gameObject.SetActive(false);
		}
	}
	
	public void Show(){
		foreach (GameObject go in gameObjectsToHide){
			go.SetActive(true);
		}
		foreach (MenuButton button in buttons){
			button.enabled = true;
		}
		foreach (MenuButton button in buttonsToHide){
			button.gameObject.SetActive(true);
		}
	}

	public void StartGame(){
        // Leaderboards are set up before the game starts, and the HUD is cleared after.
        PrepareLeaderboard();
		starter.StartGame();
		PrepareHud();
	}

    public void StartChallenge(LevelType type) {
        PrepareLeaderboard();
        starter.StartChallenge(type);
        PrepareHud();
    }

    private void PrepareHud() {
        Settings<SfxSettings>.Instance.PlaySound("SelectStart");
        Settings<GlobalHudSettings>.Instance.SetOverlayMode(OverlayMode.None);
        Settings<GlobalHudSettings>.Instance.HideCursor();
        Hide();
    }

    private void PrepareLeaderboard() {
        PlayerProfile profile = ProfileManager.GetCurrentProfile();
        LevelType lastChallenge = profile.GetLastChallengeModePlayed();
        Settings<LeaderboardSettings>.Instance.SetBoardsToLoad(lastChallenge);
    }
}
