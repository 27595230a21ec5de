/*
 * Modal window that slides in from 60 units above its final position and swaps its inner content
 * as the menu changes. Launch records the caller and target menu, builds content and tweens down.
 * Hide re-triggers the caller's menu, tweens up and destroys itself when the tween ends. Content
 * is chosen per menu from modalPrefabs, falling back to defaultPrefab, and each swap deconstructs
 * the old content before the new one is built. Back, Close and Exit actions are matched by name,
 * and Credits by id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Modal : MonoBehaviour {
    public MenuActionPair defaultMenu;
    public MenuActionPair startMenu;
    public MenuActionPair creditsAction;
    public GameObject container;
    public ModalContent defaultPrefab;
    private ModalContent currentContent;
    private MenuNode menu;
    private MenuNode caller;
    public List<ModalPrefab> modalPrefabs = new List<ModalPrefab>();

    public void Start() {
        Settings<MenuSettings>.Subscribe(this);
    }

    public void OnEnable() {
        if(menu == null) {
            // Falls back to the default menu when enabled without a menu set. OnDisable clears it
            // so this runs again on the next enable.
            menu = Settings<MenuSettings>.Instance.GetMenuById(defaultMenu.menuId);
        }
    }
    public void OnDisable() {
        menu = null;
    }

    public void OnDestroy() {
        Settings<MenuSettings>.Unsubscribe(this);
    }

    public void Hide() {   
        if(caller != null) {
            // Triggering the caller's menu first lets the owning controller, such as the intake
            // menu, see its own menu id and show itself again.
            Settings<MenuSettings>.Instance.TriggerMenu(caller);
        }

        Vector3 newPos = this.transform.position + Vector3.up * 60;

        // ignoretimescale keeps the slide working while the game is paused at time scale 0. iTween
        // calls DoDestroy by name when the tween completes.
        iTween.MoveTo(
            this.gameObject, 
            iTween.Hash(
                "position", newPos,
                "time", 0.5f,
                "oncomplete", "DoDestroy",
                "ignoretimescale", true
            )
        );
    }

    private void DoDestroy() {
        Destroy(this.gameObject);
    }

    public void Launch(MenuNode caller, MenuNode menu) {
        this.menu = menu;
        this.caller = caller;
        enabled = true;
        Vector3 realPos = this.transform.position;
        // Jumps up 60 units before building, then tweens back down to realPos over half a second.
        this.transform.position += Vector3.up * 60;
        BuildMenu(menu);

        iTween.MoveTo(
            this.gameObject,
            iTween.Hash(
                "position", realPos,
                "time", 0.5f,
                "oncompleteparams", menu,
                "ignoretimescale", true
            )
        );
    }

    public void BuildMenu(MenuNode menu) {
        foreach (ModalPrefab modalPrefab in modalPrefabs) {
            // The first matching entry wins. With no match, the default content is used.
            if (modalPrefab.menu.menuId == menu.id) {
                StartCoroutine(CreateModalContent(modalPrefab.prefab));
                return;
            }
        }
        StartCoroutine(CreateModalContent(defaultPrefab));
    }

    public IEnumerator CreateModalContent(ModalContent prefab) {
        if (currentContent != null) {
            // Waits for the old content's Deconstruct, which also destroys it, before creating the
            // new content.
            yield return StartCoroutine(currentContent.Deconstruct());
        }
        currentContent = Instantiate(prefab, container.transform.position, prefab.transform.rotation) as ModalContent;
        currentContent.transform.parent = container.transform;
        // Initialize comes before Construct so the first animation frame is posed before the
        // construct animation plays.
        currentContent.Initialize();
        yield return StartCoroutine(currentContent.Construct());
    }

    private void OnMenuChanged(MenuNode menu) {
        // The start menu never replaces the modal's content. Other menus are stored and only
        // rebuilt while the component is enabled.
        if (menu.id != startMenu.menuId) {
            this.menu = menu;
            if (enabled) {
                BuildMenu(menu);
            }
        }
    }

    private void OnMenuActionSelected(MenuActionNode action) {
        if (action.name == "Back") {
            Settings<MenuSettings>.Instance.TriggerMenu(Settings<MenuSettings>.Instance.GetLastMenu());
        }
        if (action.name == "Close") {
            // SetMenuMode closes the modal through HideModal, which calls this modal's Hide.
            _hudSettings.SetMenuMode();
        }

        if (action.name == "Exit") {
            _game.DoAttractMode();
        }

        if (action.id == creditsAction.actionId) {
            _game.StartCreditsFromMenu();
        }
    }
    private GlobalHudSettings _hudSettings {
        get { return Settings<GlobalHudSettings>.Instance; }
    }

    private GameManager _game {
        // Searches the scene on each access, not cached.
        get { return GameObject.FindObjectOfType(typeof(GameManager)) as GameManager; }
    }
}
