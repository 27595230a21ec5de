/*
 * Central HUD singleton that delegates to serializable settings groups defined in this file. Those
 * groups cover the overlay, modals, cursor, transitions and screen geometry. Each frame the
 * overlay alpha eases toward a target picked by the current OverlayMode, so a mode switch fades
 * instead of snapping. Only one modal is tracked: LaunchModal is ignored while one is open, and
 * HideModal closes it and clears the MenuSettings referer. Achievement popups are queued and shown
 * one at a time, and each waits until the previous popup object is destroyed. ScreenSettings
 * converts the letterboxed play area between world, pixel and viewport rectangles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GlobalHudSettings : Settings<GlobalHudSettings> {
    public OverlaySettings overlaySettings;
    public ModalSettings modalSettings;
    public CursorSettings cursorSettings;
    public TransitionSettings transitionSettings;
    public ScreenSettings screenSettings;
    public CreditController creditsPrefab;
    public AchievementUnlocked achUnlockedPrefab;
    public SpecialLevelWarning warningPrefab;
    public SpecialLevelWarning bonusLevelWarningPrefab;
    public SpecialLevelWarning finaleWarningPrefab;
    /// <summary>
    /// The open modal, or null. LaunchModal uses it as its guard and HideModal destroys it through
    /// Modal.Hide.
    /// </summary>
    private Modal _currentModal;
    /// <summary>
    /// Reported through hasModal. Menu controllers check it before opening another modal.
    /// </summary>
    private bool _hasModal;
    /// <summary>
    /// The popup currently on screen. While it is non-null, no further queued achievements are
    /// shown.
    /// </summary>
    private AchievementUnlocked _currentAchUnlocked;
    private Queue<Achievement> _achievementsToShow = new Queue<Achievement>();
	
    void Start() {
        // Snaps the alpha to the target for the starting mode so the first frames do not lerp.
        // OverlaySettings starts in Full mode, so this means fully opaque.
        overlaySettings.alpha = overlaySettings.targetAlpha;
        overlaySettings.mainOverlay.waitToFadeTime = overlaySettings.mainOverlayFadeDelay;
        overlaySettings.mainOverlay.fadeAccel = overlaySettings.mainOverlayFadeAcceleration;
        FadeToClear();
    }
    
    public void StartCredits(bool inMenu){
        CreditController c = Instantiate(creditsPrefab) as CreditController;
        c.isInMenu = inMenu;
    }
    
    public void FadeToBlack() {
        overlaySettings.mainOverlay.FadeTo(Color.black);
    }

    public void FadeToWhite() {
        overlaySettings.mainOverlay.FadeTo(Color.white);
    }

    public void FadeToClear() {
        overlaySettings.mainOverlay.FadeTo(Color.clear);
    }

    void Update() {
        // Covers 30% of the remaining gap each frame. For example, from 1 toward 0 it goes 1, 0.7,
        // 0.49, 0.343. The speed depends on frame rate, not on time.
        overlaySettings.alpha = Mathf.Lerp(overlaySettings.alpha, overlaySettings.targetAlpha, 0.3f);
        // StartCoroutine runs until the first yield at once, so _currentAchUnlocked is set before
        // the next Update. That stops a second coroutine from starting.
        if (_achievementsToShow.Count > 0 && _currentAchUnlocked == null) {
            StartCoroutine(ShowAchievements());
        }
    }
    
    public void ShowAchievementUnlocked(Achievement achievement) {
        _achievementsToShow.Enqueue(achievement);
    }

    public SpecialLevelWarning ShowLevelWarning(string type, bool isGameOver = false) {
        // isGameOver picks the bonus-level prefab, not a separate game-over prefab.
        SpecialLevelWarning warning = isGameOver? bonusLevelWarningPrefab : warningPrefab;
        SpecialLevelWarning levelWarningInstance = Instantiate(warning) as SpecialLevelWarning;
        levelWarningInstance.SetType(type);
        return levelWarningInstance;
    }

    public SpecialLevelWarning ShowFinaleWarning() {
        SpecialLevelWarning levelWarningInstance = Instantiate(finaleWarningPrefab) as SpecialLevelWarning;
        levelWarningInstance.SetType("FINALE");
        return levelWarningInstance;
    }

    public SpecialLevelWarning ShowChallengeCompleteWarning() {
        // Reuses the finale prefab but sets complete-type text instead of a type.
        SpecialLevelWarning levelWarningInstance = Instantiate(finaleWarningPrefab) as SpecialLevelWarning;
        levelWarningInstance.SetCompleteType("CHALLENGE COMPLETE");
        return levelWarningInstance;
    }

    IEnumerator ShowAchievements() {
        Achievement achievement = _achievementsToShow.Dequeue();
        // A null entry is dropped. The next Update moves on to the following queued achievement.
        if (achievement == null) {
            yield break;
        }

        _currentAchUnlocked = Instantiate(achUnlockedPrefab) as AchievementUnlocked;
        _currentAchUnlocked.SetTitle(achievement.title);
        // Unity null checks are true once the popup object is destroyed. That destruction releases
        // the queue for the next achievement.
        while(_currentAchUnlocked != null) {
            yield return true;
        }
    }

    public void RegisterCamera(Camera camera) {
        cursorSettings.RegisterCamera(camera);
    }
    public void UnregisterCamera(Camera camera) {
        cursorSettings.UnregisterCamera(camera);
    }

    public void SetOverlayMode(OverlayMode mode) {
        overlaySettings.SetMode(mode);
    }

    public void LaunchModal(MenuNode caller, MenuNode menu) {
        // A second launch while a modal is open is silently ignored, with no sound and no mode
        // change.
        if (_currentModal != null) {
            return;
        }
        // Switches the overlay to modalOverlayAlpha, which Update then eases toward. The cursor is
        // shown for pointer input.
        SetOverlayMode(OverlayMode.Modal);
        ShowCursor();
        _currentModal = modalSettings.LaunchModal(caller, menu);
        _hasModal = true;
        Settings<SfxSettings>.Instance.PlaySound("Whoosh");
    }

    public void HideModal() {
        // Cleared before the null check, so the flag resets even when no modal object exists.
        _hasModal = false;
        if (_currentModal == null) {
            return;
        }
        _currentModal.Hide();
        _currentModal = null;
        Settings<SfxSettings>.Instance.PlaySound("Whoosh");
        // Runs only when a modal was actually closed.
        Settings<MenuSettings>.Instance.ClearReferer();
    }

    public bool hasModal {
        get { return _hasModal; }
    }

    /// <summary>
    /// Gameplay state: no overlay and no cursor. Any modal is closed through HideModal.
    /// </summary>
    public void SetPlayMode() {
        SetOverlayMode(OverlayMode.None);
        HideCursor();
        HideModal();
    }

    /// <summary>
    /// Menu state: menu overlay alpha and a visible cursor. Any open modal is closed, which is how
    /// the modal's Close action returns to the menu.
    /// </summary>
    public void SetMenuMode() {
        SetOverlayMode(OverlayMode.Menu);
        ShowCursor();
        HideModal();
    }

    public void HideCursor() {
        cursorSettings.cursor.gameObject.SetActive(false);
    }
    public void ShowCursor() {
        cursorSettings.cursor.gameObject.SetActive(true);
    }
    
    public void DoGameStartSequence(Transition.tDelegate callback, int level = -1) {
        PlayTransitionSequence(callback);
    }

    public void PlayTransitionSequence(Transition.tDelegate callback) {
        // The coroutine runs on this component, so it stops if this HUD object is disabled or
        // destroyed.
        StartCoroutine(transitionSettings.transition.PlayTransitionSequence(callback));
    }

    public void PlayLevelUpSequence() {
        // Falls back to level 1 when no GameManager is registered in GlobalReferenceSettings.
        if(_game != null) {
            PlayLevelUpSequence(_currentLevel);
        }
        else {
            PlayLevelUpSequence(1);
        }
    }
    public void PlayLevelUpSequence(int currentLevel) {
        transitionSettings.levelUp.PlayLevelUpAnimation(currentLevel);
    }

    public bool CheckIfTransitioning() {
        if(transitionSettings.transition.isTransitioning) { return true; }
        return false;
    }

    public float levelUpSlowdown {
        get { return transitionSettings.levelUpSlowdown; }
    }
    public float gameEndEffectsDuration {
        get { return transitionSettings.gameEndEffectsDuration; }
    }

    /// <summary>
    /// Only read from PlayLevelUpSequence after its null check on _game.
    /// </summary>
    private int _currentLevel {
        get { return _game.currentLevel; }
    }

    private PlayerProfile _profile {
        get { return ProfileManager.GetCurrentProfile(); }
    }

    private GameManager _game {
        // Resolved on every access, not cached.
        get { return Settings<GlobalReferenceSettings>.Instance.game; }
    }
}

[System.Serializable]
public class OverlaySettings {
    public Camera overlayCamera;
    public Quad overlay;
    public Quad deathFlasher;
    public LetterboxController mainOverlay;
    public float menuOverlayAlpha;
    public float modalOverlayAlpha;
    public float mainOverlayFadeDelay;
    public float mainOverlayFadeAcceleration;
    /// <summary>
    /// Starts as Full, so targetAlpha is 1 until a mode is set.
    /// </summary>
    private OverlayMode _mode = OverlayMode.Full;

    public void SetMode(OverlayMode mode) {
        _mode = mode;
    }

    public float targetAlpha {
        get {
            float alpha = 0f;
            // None gives 0 and Full gives 1. Menu and Modal use their inspector alphas.
            switch(_mode) {
                case OverlayMode.None:
                    alpha = 0f;
                    break;
                case OverlayMode.Full:
                    alpha = 1f;
                    break;
                case OverlayMode.Menu:
                    alpha = menuOverlayAlpha;
                    break;
                case OverlayMode.Modal:
                    alpha = modalOverlayAlpha;
                    break;
            }
            return alpha;
        }
    }

    public float alpha {
        get { return overlay.color.a; }
        set { 
            // Color is a struct, so it is copied, changed and assigned back for the change to take
            // effect.
            Color c = overlay.color;
            c.a = value;
            overlay.color = c;
            // Turns the renderer off at zero or below so an invisible quad is not drawn. Any
            // positive value turns it back on.
            if (value <= 0f) {
                overlay.renderer.enabled = false;
            }
            else {
                overlay.renderer.enabled = true;
            }
        }
    }
}

[System.Serializable]
public class ModalSettings {
    public Camera modalCamera;
    public Modal modalPrefab;

    public Modal LaunchModal(MenuNode caller, MenuNode menu) {
        // Placed 5 units along world +z from the modal camera. Vector3.forward is the world axis,
        // not the camera's facing.
        Modal modal = Object.Instantiate(modalPrefab, modalCamera.transform.position + 5f*Vector3.forward, modalPrefab.transform.rotation) as Modal;
        // Parented to the modal camera so it moves with it. Modal.Launch then offsets it and
        // tweens it back into place.
        modal.transform.parent = modalCamera.transform;
        modal.Launch(caller, menu);
        // MenuSettings is notified after Launch, so the modal content build has already started.
        Settings<MenuSettings>.Instance.MenuCreated(menu);
        return modal;
    }
}

[System.Serializable]
public class CursorSettings {
    public LockedCursorMover cursor;

    public void RegisterCamera(Camera camera) {
        // Prevents duplicates, so registering the same camera twice adds it only once.
        if (!cursor.camerasToTest.Contains(camera)) {
            cursor.camerasToTest.Add(camera);
        }
    }
    public void UnregisterCamera(Camera camera) {
        cursor.camerasToTest.Remove(camera);
    }
}

[System.Serializable]
public class TransitionSettings {
    public TransitionManager transition;
    public float levelUpSlowdown;
    public float gameEndEffectsDuration;
    private LevelUpEffectController _levelUp;
    
    public LevelUpEffectController levelUp {
        get {
            // Looked up once from the game's GUI manager and then cached. This needs
            // GlobalReferenceSettings.game to be set at first access.
            if (_levelUp == null) {
                _levelUp = Settings<GlobalReferenceSettings>.Instance.game.guiManager.levelUpEffectController;
            }
            return _levelUp;
        }
    }
}

[System.Serializable]
public class ScreenSettings {
    public LetterboxController letterboxen;
    public Camera letterboxCam;

    /// <summary>
    /// Projects the world rectangle through Camera.main into pixel coordinates, with y at the top
    /// edge. Screen y grows upward, so height is top minus bottom.
    /// </summary>
    public Rect GetScreenRectInPixels() {
        Rect r = GetScreenRectInWorldUnits();

        var topLeft = Camera.main.WorldToScreenPoint(new Vector3(r.xMin, r.yMin, 0f));
        // yMin holds the top edge here, so the bottom-right corner is at yMin minus height.
        var bottomRight = Camera.main.WorldToScreenPoint(new Vector3(r.xMin+r.width, r.yMin-r.height, 0f));
        var x = topLeft.x;
        var y = topLeft.y;
        var width = bottomRight.x - x;
        var height = y - bottomRight.y;

        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// Builds a Rect whose y is the top edge, not the bottom. For example, center (0,0) and size
    /// (16,9) give Rect(-8, 4.5, 16, 9).
    /// </summary>
    public Rect GetScreenRectInWorldUnits(Camera cam = null) {
        Bounds b = GetScreenBounds(cam);
        
        float left = b.center.x - b.size.x/2f;
        float top = b.center.y + b.size.y/2f;
        float width = b.size.x;
        float height = b.size.y;
        
        return new Rect(left, top, width, height);
    }

    /// <summary>
    /// The area is as wide as the letterbox edges and as tall as the camera's full viewport. It is
    /// centered on the camera's view center flattened to z=0.
    /// </summary>
    public Bounds GetScreenBounds(Camera cam = null) {
        if(cam == null) {
            cam = Camera.main;
        }
        // z=0 in viewport space means zero distance from the camera, so this is the camera's own
        // x,y.
        Vector3 origin = cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));
        origin = new Vector3(origin.x, origin.y, 0); //we live on the X-Y plane (z=0)

        Vector3 right = letterboxen.GetRightEdge();
        Vector3 left = letterboxen.GetLeftEdge();
        float width = right.x - left.x;

        Vector3 top = cam.ViewportToWorldPoint(new Vector3(0.5f, 1, 0));
        Vector3 bottom = cam.ViewportToWorldPoint(new Vector3(0.5f, 0, 0));
        float height = top.y - bottom.y;

        Vector3 size = new Vector3(width, height, 0);
        return new Bounds(origin, size);
    }

    public Rect GetLetterboxViewportRect() {
        // Uses the letterbox camera for both the world rectangle and the viewport projection, so
        // the result is in that camera's 0 to 1 viewport units.
        Rect r = GetScreenRectInWorldUnits(letterboxCam);

        var topLeft = letterboxCam.WorldToViewportPoint(new Vector3(r.xMin, r.yMin, 0f));
        var bottomRight = letterboxCam.WorldToViewportPoint(new Vector3(r.xMin + r.width, r.yMin - r.height, 0f));
        var x = topLeft.x;
        var y = topLeft.y;
        var width = bottomRight.x - x;
        var height = y - bottomRight.y;

        // The y of the result is fixed at 0. Only x, width and height come from the projection.
        return new Rect(x, 0, width, height);
    }
}
