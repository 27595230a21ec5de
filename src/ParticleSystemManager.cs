/*
 * Places shared particle rigs at requested positions and fires them for enemy trails, shields,
 * combos, wall hits, bombs and debug markers, and keeps pools of fragment objects that are handed
 * out in turn. Start caches each rig's transform and its legacy ParticleEmitter and ParticleSystem
 * components, builds five pooled copies per fragment prefab, then AddAllFragObjects grows every
 * pool to maxFrags over later frames. FixedUpdate emits trail particles at every registered
 * transform at a fixed rate, and the Reset methods clear particles and deactivate pooled
 * fragments. ScaleFragSizes eases every pooled fragment's scale toward a new size over time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticleSystemManager : MonoBehaviour {
    public GameObject[] enemyTrailEmitters;
    /// <summary>
    /// Keyed by color id; each ArrayList holds the Transforms registered through
    /// AddTransformToEmitList, and FixedUpdate emits one trail particle at each active one per
    /// tick.
    /// </summary>
    public Dictionary<int, ArrayList> EmitLists;
    public GameObject rainHitController;
    /// <summary>
    /// Start turns this into a time interval, so 20 gives one trail burst every 0.05 seconds; a
    /// value of zero gives an infinite float interval, leaving only the first tick to emit.
    /// </summary>
    public float trailParticlesPerSecond;
    private float _trailParticleTime;
    /// <summary>
    /// Seconds left until the next trail burst; counts down in FixedUpdate and is reset to
    /// _trailParticleTime.
    /// </summary>
    private float _trailParticleCountdown;
    public GameObject enemyShield;
    public GameObject enemyWallPill;

    public GameObject enemyNoCombo;
    public GameObject[] enemyCombos;
    public GameObject[] enemyFrags;

    public GameObject[] nullFragObjects;
    public GameObject[] enemyColorShields;

    public GameObject debugParticles;

    /// <summary>
    /// Target size of each fragment pool; pools start with five objects, so a value of five or less
    /// adds none.
    /// </summary>
    public int maxFrags;

    public GameObject bombParticles;
    public GameObject bombPowerupParticles;

    public Transform fragParentOff;

    private GameManager _manager;
    
    private Transform _enemyNoComboParticles;
    private ParticleEmitter[] _enemyNoComboEmitters;
    private ParticleSystem[] _enemyNoComboSystems;


    private Transform _enemyWallPillParticles;
    private Transform _debugParticles;
    private ParticleSystem[] _enemyWallPillSystems;
    private ParticleEmitter[] _enemyWallPillEmitters;

    private Transform _enemyShieldParticles;
    private ParticleSystem[] _enemyShieldSystems;
    private ParticleEmitter[] _enemyShieldEmitters;

    private ParticleSystem[] _debugSystems;
    private ParticleEmitter[] _debugEmitters;
    
    private Transform[] _enemyComboParticles;

    private Transform _bombTransform;
    private ParticleSystem[] _bombSystems;
    private ParticleEmitter[] _bombEmitters;

    private Transform _bombPowerupTransform;
    private ParticleSystem _bombPowerupSystem;

    /// <summary>
    /// Values mix ParticleEmitter and ParticleSystem objects, so every reader tests each item's
    /// type with "as" before using it.
    /// </summary>
    private Dictionary<int, ArrayList> _enemyComboParticlesEmitSystems;
    private Dictionary<int, ArrayList> _enemyFragObjects;
    /// <summary>
    /// Per color, the pool index that GetColoredFragObject hands out next.
    /// </summary>
    private Dictionary<int, int> _enemyFragObjectIndexes;

    private Dictionary<int, List<GameObject>> _enemyNullFragObjects;
    private Dictionary<int, int> _enemyNullFragObjectIndexes;

    private Transform[] _enemyColorShieldTransforms;
    private Dictionary<int, ArrayList> _enemyColorShieldEmitters;

    private Dictionary<int, ParticleEmitter[]> _trailEmitters;
    private Dictionary<int, ParticleSystem[]> _trailSystems;

    /// <summary>
    /// Effects are moved by this much along Vector3.back, that is toward negative z, from the
    /// position they are given.
    /// </summary>
    public float zOffset = 3f;
    /// <summary>
    /// Start point for the next scale lerp; only updated when a ScaleOverTime run reaches its end.
    /// </summary>
    private Vector3 _lastScale = Vector3.one;

    void Start(){
        _manager = gameObject.GetComponent<GameManager>();

        // Fixed interval between trail bursts, e.g. 10 per second gives 0.1 seconds.
        _trailParticleTime = 1.0f / trailParticlesPerSecond;
        // Zero makes the first unpaused FixedUpdate emit at once.
        _trailParticleCountdown = 0.0f;

        _enemyNoComboParticles = enemyNoCombo.transform;
        _enemyNoComboEmitters = enemyNoCombo.GetComponentsInChildren<ParticleEmitter>();
        _enemyNoComboSystems = enemyNoCombo.GetComponentsInChildren<ParticleSystem>();

        _enemyWallPillParticles = enemyWallPill.transform;
        _enemyWallPillEmitters = enemyWallPill.GetComponentsInChildren<ParticleEmitter>();
        _enemyWallPillSystems = enemyWallPill.GetComponentsInChildren<ParticleSystem>();

        _enemyShieldParticles = enemyShield.transform;
        _enemyShieldEmitters = enemyShield.GetComponentsInChildren<ParticleEmitter>();
        _enemyShieldSystems = enemyShield.GetComponentsInChildren<ParticleSystem>();

        // Each combo index gets one list with all legacy emitters under it followed by all
        // particle systems, keyed by the same index used for _enemyComboParticles.
        _enemyComboParticles = new Transform[enemyCombos.Length];
        _enemyComboParticlesEmitSystems = new Dictionary<int, ArrayList>();
        for (int i = 0; i < enemyCombos.Length; i++) {
            GameObject go = enemyCombos[i];
            _enemyComboParticles[i] = go.transform;
            ArrayList emitSystems = new ArrayList();
            for (int k = 0; k < go.GetComponentsInChildren<ParticleEmitter>().Length; k++) {
                emitSystems.Add(go.GetComponentsInChildren<ParticleEmitter>()[k]);
            }
            for (int j = 0; j < go.GetComponentsInChildren<ParticleSystem>().Length; j++) {
                emitSystems.Add(go.GetComponentsInChildren<ParticleSystem>()[j]);
            }
            _enemyComboParticlesEmitSystems.Add(i, emitSystems);
        }

        _debugParticles = debugParticles.transform;
        _debugEmitters = debugParticles.GetComponentsInChildren<ParticleEmitter>();
        _debugSystems = debugParticles.GetComponentsInChildren<ParticleSystem>();

        // Pre-creates one empty list per trail emitter slot, so keys 0 to length minus one exist
        // before anything registers.
        EmitLists = new Dictionary<int, ArrayList>();
        for (int i = 0; i < enemyTrailEmitters.Length; i++) {
            EmitLists.Add(i, new ArrayList());
        }

        _enemyFragObjects = new Dictionary<int, ArrayList>();
        _enemyFragObjectIndexes = new Dictionary<int, int>();
        for (int i = 0; i < enemyFrags.Length; i++) {
            ArrayList frags = new ArrayList();
            // Five copies per prefab, parked far below the scene: j = 0 gives y = -6000 and j = 4
            // gives y = -6008; each is activated now and turned off one frame later by
            // TurnOffFragObject.
            for (int j = 0; j < 5; j++) {
                GameObject newObject = Instantiate(enemyFrags[i], (2.0f * Vector3.down * (3000 + j)), Quaternion.identity) as GameObject;
                newObject.transform.parent = fragParentOff;
                newObject.SetActive(true);
                frags.Add(newObject);
                StartCoroutine(TurnOffFragObject(newObject));
            }
            _enemyFragObjects.Add(i, frags);
            _enemyFragObjectIndexes.Add(i, 0);
        }

        // Same five-copy pooling as above, for the null fragment prefabs.
        _enemyNullFragObjects = new Dictionary<int, List<GameObject>>();
        _enemyNullFragObjectIndexes = new Dictionary<int, int>();
        for (int i = 0; i < nullFragObjects.Length; i++) {
            List<GameObject> nullFrags = new List<GameObject>();
            for (int j = 0; j < 5; j++) {
                GameObject newObject = Instantiate(nullFragObjects[i], (2.0f * Vector3.down * (3000 + j)), Quaternion.identity) as GameObject;
                newObject.transform.parent = fragParentOff;
                newObject.SetActive(true);
                nullFrags.Add(newObject);
                StartCoroutine(TurnOffFragObject(newObject));
            }
            _enemyNullFragObjects.Add(i, nullFrags);
            _enemyNullFragObjectIndexes.Add(i, 0);
        }

        _enemyColorShieldTransforms = new Transform[enemyColorShields.Length];
        _enemyColorShieldEmitters = new Dictionary<int, ArrayList>();
        for (int i = 0; i < enemyColorShields.Length; i++) {
            GameObject shield = enemyColorShields[i];
            // Null slots keep a null transform and get no dictionary key; EmitShieldColorParticles
            // checks the key before use.
            if (shield == null) {
                continue;
            }
            _enemyColorShieldTransforms[i] = shield.transform;
            ArrayList emitList = new ArrayList();
            for (int j = 0; j < shield.GetComponentsInChildren<ParticleEmitter>().Length; j++) {
                emitList.Add(shield.GetComponentsInChildren<ParticleEmitter>()[j]);
            }
            for (int k = 0; k < shield.GetComponentsInChildren<ParticleSystem>().Length; k++) {
                emitList.Add(shield.GetComponentsInChildren<ParticleSystem>()[k]);
            }
            _enemyColorShieldEmitters.Add(i, emitList);
        }

        _trailEmitters = new Dictionary<int, ParticleEmitter[]>();
        _trailSystems = new Dictionary<int, ParticleSystem[]>();
        for (int i = 0; i < enemyTrailEmitters.Length; i++) {
            // Null slots get no entry in _trailEmitters or _trailSystems; MoveAndEmit checks the
            // slot for null before indexing them.
            if (enemyTrailEmitters[i] == null) {
                continue;
            }
            _trailEmitters.Add(i, enemyTrailEmitters[i].GetComponentsInChildren<ParticleEmitter>());
            _trailSystems.Add(i, enemyTrailEmitters[i].GetComponentsInChildren<ParticleSystem>());
        }

        _bombTransform = bombParticles.transform;
        _bombSystems = bombParticles.GetComponentsInChildren<ParticleSystem>();
        _bombEmitters = bombParticles.GetComponentsInChildren<ParticleEmitter>();

        _bombPowerupTransform = bombPowerupParticles.transform;
        _bombPowerupSystem = bombPowerupParticles.particleSystem;

        // Grows the pools from five to maxFrags across the following frames.
        StartCoroutine(AddAllFragObjects());
    }

    /// <summary>
    /// Each pass adds at most one object to every pool still below maxFrags, then yields a frame,
    /// and stops after a pass that adds nothing; with maxFrags 8 that is three adding passes plus
    /// one empty pass. New objects are placed by the current pool count, so the sixth lands at y =
    /// -6010. fragParentOff is activated only once every pool is full.
    /// </summary>
    private IEnumerator AddAllFragObjects() {
        bool ready = false;
        while (!ready) {
            ready = true;
            for (int frag = 0; frag < enemyFrags.Length; frag++) {
                if (_enemyFragObjects[frag].Count < maxFrags) {
                    ready = false;
                    GameObject newObject = Instantiate(enemyFrags[frag], (2.0f * Vector3.down * (3000 + _enemyFragObjects[frag].Count)), Quaternion.identity) as GameObject;
                    newObject.transform.parent = fragParentOff;
                    _enemyFragObjects[frag].Add(newObject);
                    StartCoroutine(TurnOffFragObject(newObject));
                }
            }
            for (int frag = 0; frag < nullFragObjects.Length; frag++) {
                if (_enemyNullFragObjects[frag].Count < maxFrags) {
                    ready = false;
                    GameObject newObject = Instantiate(nullFragObjects[frag], (2.0f * Vector3.down * (3000 + _enemyNullFragObjects[frag].Count)), Quaternion.identity) as GameObject;
                    newObject.transform.parent = fragParentOff;
                    _enemyNullFragObjects[frag].Add(newObject);
                    StartCoroutine(TurnOffFragObject(newObject));
                }
            }
            yield return false;
        }
        fragParentOff.gameObject.SetActive(true);
    }

    /// <summary>
    /// While paused the countdown is frozen, so trails resume from the same point after unpausing.
    /// </summary>
    void FixedUpdate() {
        if (_manager.CheckIfGamePaused()) {
            return;
        }
        _trailParticleCountdown -= Time.fixedDeltaTime;
        if(_trailParticleCountdown <= 0.0f){
            // The countdown is reset to the full interval rather than carrying the overshoot, so
            // bursts fall on the first fixed step at or after each interval.
            _trailParticleCountdown = _trailParticleTime;
            foreach (int key in EmitLists.Keys) {
                ArrayList emitTransforms = EmitLists[key];
                foreach (Transform trans in emitTransforms) {
                    // Null or inactive transforms are skipped but stay in their list, so they emit
                    // again when reactivated.
                    if (trans != null && trans.gameObject.activeInHierarchy) {
                        MoveAndEmit(trans.position, key, 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits one frame, then deactivates every object in the list.
    /// </summary>
    private IEnumerator TurnOffFragObjects(ArrayList list) {
        yield return 0;
        foreach (GameObject child in list) {
            child.SetActive(false);
        }
    }

    /// <summary>
    /// Waits one frame before deactivating, so the object spends its first frame active.
    /// </summary>
    private IEnumerator TurnOffFragObject(GameObject gO) {
        yield return 0;
        gO.SetActive(false);
    }

    /// <summary>
    /// Linear search through every color's list; true if the transform is registered under any
    /// color.
    /// </summary>
    public bool TransformInEmitList(Transform t) {
        foreach (ArrayList list in EmitLists.Values) {
            if (list.IndexOf(t) > -1) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unknown color ids get a new list; there is no duplicate check, so a transform added twice
    /// emits twice per tick.
    /// </summary>
    public void AddTransformToEmitList(Transform t, int colorId) {
        if (!EmitLists.ContainsKey(colorId)) {
            EmitLists.Add(colorId, new ArrayList());
        }
        EmitLists[colorId].Add(t);
    }

    /// <summary>
    /// One rig per color serves every transform of that color, so it is moved to pos before each
    /// emit; ids past the last slot or with a null slot return without emitting.
    /// </summary>
    public void MoveAndEmit(Vector3 pos, int colorId, int particles) {
        if (colorId > (enemyTrailEmitters.Length - 1) || enemyTrailEmitters[colorId] == null) {
            return;
        }
        enemyTrailEmitters[colorId].transform.position = pos;
        foreach (ParticleEmitter emitter in _trailEmitters[colorId]) {
            emitter.Emit(particles);
        }
        foreach (ParticleSystem emitter in _trailSystems[colorId]) {
            emitter.Emit(particles);
        }
    }

    /// <summary>
    /// Moves the no-combo rig by zOffset from pos, fires one burst from each legacy emitter and
    /// plays each particle system.
    /// </summary>
    public void EmitNoComboParticles(Vector3 pos) {
        if (_enemyNoComboParticles == null) {
            return;
        }
        _enemyNoComboParticles.position = pos + (Vector3.back * zOffset);
        foreach (ParticleEmitter emitter in _enemyNoComboEmitters) {
            emitter.Emit();
        }
        foreach (ParticleSystem emitter in _enemyNoComboSystems) {
            emitter.Play();
        }
    }

    /// <summary>
    /// Fires the wall-pill rig once per contact point, moving it to each point in turn.
    /// </summary>
    public void EmitWallPillParticles(ContactPoint[] contacts) {
        if (_enemyWallPillParticles == null) {
            return;
        }
        foreach (ContactPoint contact in contacts) {
            EmitWallPillParticles(contact.point);
        }
    }

    /// <summary>
    /// Unlike the other effects, this one is placed exactly at position with no zOffset.
    /// </summary>
    public void EmitWallPillParticles(Vector3 position) {
        if (_enemyWallPillParticles == null) {
            return;
        }
        _enemyWallPillParticles.position = position;
        foreach (ParticleEmitter emitter in _enemyWallPillEmitters) {
            emitter.Emit();
        }
        foreach (ParticleSystem emitter in _enemyWallPillSystems) {
            emitter.Play();
        }
    }

    /// <summary>
    /// Legacy emitters use their own burst count; particle systems emit a fixed 30 particles.
    /// </summary>
    public void EmitDebugParticles(Vector3 position) {
        if (_debugParticles == null) {
            return;
        }
        _debugParticles.position = position;
        foreach (ParticleEmitter emitter in _debugEmitters) {
            emitter.Emit();
        }
        foreach (ParticleSystem emitter in _debugSystems) {
            emitter.Emit(30);
        }
    }

    public void EmitShieldParticles(Vector3 pos) {
        if (_enemyShieldParticles == null) {
            return;
        }
        // smoothDeltaTime of 0.03 seconds is about 33 frames per second; slower frames skip this
        // effect entirely.
        if(Time.smoothDeltaTime >= 0.03f){
            return; //turn off shield particles if lag is too much
        }
        _enemyShieldParticles.position = pos + (Vector3.back * zOffset);
        foreach (ParticleEmitter emitter in _enemyShieldEmitters) {
            emitter.Emit();
        }
        foreach (ParticleSystem emitter in _enemyShieldSystems) {
            emitter.Play();
        }
    }

    /// <summary>
    /// Returns if colorId is beyond the transform array or no emitter list was built for it, which
    /// is the case for null shield slots.
    /// </summary>
    public void EmitShieldColorParticles(int colorId, Vector3 pos) {
        if (_enemyColorShieldTransforms.Length <= colorId || !_enemyColorShieldEmitters.ContainsKey(colorId) || _enemyColorShieldEmitters[colorId] == null) {
            return;
        }
        if (Time.smoothDeltaTime >= 0.03f) {
            return; //turn off shield particles if lag is too much
        }
        _enemyColorShieldTransforms[colorId].position = pos + (Vector3.back * zOffset);
        // Legacy emitters fire one burst and then have continuous emission turned off; particle
        // systems are played.
        foreach (object emitter in _enemyColorShieldEmitters[colorId]) {
            if ((emitter as ParticleEmitter) != null) {
                (emitter as ParticleEmitter).Emit();
                (emitter as ParticleEmitter).emit = false;
            }
            else if ((emitter as ParticleSystem) != null) {
                (emitter as ParticleSystem).Play();
            }
        }
    }

    /// <summary>
    /// Returns on an out-of-range or null combo slot, and also on slow frames as the shield effects
    /// do.
    /// </summary>
    public void EmitComboParticles(int colorId, Vector3 pos) {
        if (_enemyComboParticles.Length <= colorId || _enemyComboParticles[colorId] == null) {
            return;
        }
        if (Time.smoothDeltaTime >= 0.03f) {
            return; //turn off combo particles if lag is too much
        }
        _enemyComboParticles[colorId].position = pos + (Vector3.back * zOffset);
        // Every item is moved to the rig position first; a particle system also has its GameObject
        // switched off and on before Play is called.
        foreach (object emitter in _enemyComboParticlesEmitSystems[colorId]) {
            if ((emitter as ParticleEmitter) != null) {
                (emitter as ParticleEmitter).transform.position = _enemyComboParticles[colorId].position;
                (emitter as ParticleEmitter).Emit();
                (emitter as ParticleEmitter).emit = false;
            }
            else if ((emitter as ParticleSystem) != null) {
                (emitter as ParticleSystem).transform.position = _enemyComboParticles[colorId].position;
                (emitter as ParticleSystem).gameObject.SetActive(false);
                (emitter as ParticleSystem).gameObject.SetActive(true);
                (emitter as ParticleSystem).Play();
            }

        }
    }

    /// <summary>
    /// The bomb rig is switched off and on, then each system is picked by its components: one with
    /// a ParticleSystemColorSwitcher is recolored to colorId and emits 100, one with
    /// ParticleSystemVelocityBasedOnProduct emits 100, any other emits 1.
    /// </summary>
    public void EmitBombParticles(Vector3 pos, int colorId) {
        _bombTransform.position = pos + (Vector3.back * zOffset);
        bombParticles.gameObject.SetActive(false);
        bombParticles.gameObject.SetActive(true);

        foreach (ParticleSystem emitter in _bombSystems) {
            if (emitter.GetComponent<ParticleSystemColorSwitcher>() != null) {
                emitter.GetComponent<ParticleSystemColorSwitcher>().SwitchToColor(colorId);
                emitter.Emit(100);
            }
            else if (emitter.GetComponent<ParticleSystemVelocityBasedOnProduct>() != null) {
                emitter.Emit(100);
            }
            else {
                emitter.Emit(1);
            }
        }
        foreach (ParticleEmitter emitter in _bombEmitters) {
            emitter.Emit();
        }
    }

    /// <summary>
    /// Switches the powerup rig off and on, recolors its single system to colorId through its
    /// ParticleSystemColorSwitcher and emits 200 particles.
    /// </summary>
    public void EmitBombPowerupParticles(Vector3 pos, int colorId) {
        _bombPowerupTransform.position = pos + (Vector3.back * zOffset);

        bombPowerupParticles.SetActive(false);
        bombPowerupParticles.SetActive(true);
        _bombPowerupSystem.GetComponent<ParticleSystemColorSwitcher>().SwitchToColor(colorId);
        _bombPowerupSystem.Emit(200);
    }

    /// <summary>
    /// Round-robin pool: returns the object at the current index, reactivates it and its children
    /// and resets their local positions and velocities, then advances the index with wraparound, so
    /// with eight objects index 7 is returned and the next call gets index 0. Once every object has
    /// been handed out the next call reuses the oldest, even if still on screen.
    /// </summary>
    public GameObject GetColoredFragObject(int colorId) {
        int fragIndex = _enemyFragObjectIndexes[colorId];
        GameObject fragObject = _enemyFragObjects[colorId][fragIndex] as GameObject;
        fragObject.SetActive(true);
        for (int i = 0; i < fragObject.transform.childCount; i++) {
            fragObject.transform.GetChild(i).gameObject.SetActive(true);
            fragObject.transform.GetChild(i).localPosition = Vector3.zero;
            fragObject.transform.GetChild(i).rigidbody.velocity = Vector3.zero;
        }

        _enemyFragObjectIndexes[colorId]++;
        if (_enemyFragObjectIndexes[colorId] >= _enemyFragObjects[colorId].Count) {
            _enemyFragObjectIndexes[colorId] = 0;
        }
        return fragObject;
    }

    /// <summary>
    /// Same round-robin as GetColoredFragObject, but children without a rigidbody are left without
    /// a velocity reset.
    /// </summary>
    public GameObject GetNullFragObject(int type) {
        GameObject fragObject = _enemyNullFragObjects[type][_enemyNullFragObjectIndexes[type]];
        fragObject.SetActive(true);
        for(int i = 0; i < fragObject.transform.childCount; i++){
            fragObject.transform.GetChild(i).gameObject.SetActive(true);
            fragObject.transform.GetChild(i).localPosition = Vector3.zero;
            if(fragObject.transform.GetChild(i).rigidbody != null){
                fragObject.transform.GetChild(i).rigidbody.velocity = Vector3.zero;
            }
        }

        _enemyNullFragObjectIndexes[type]++;
        if (_enemyNullFragObjectIndexes[type] >= _enemyNullFragObjects[type].Count) {
            _enemyNullFragObjectIndexes[type] = 0;
        }
        return fragObject;
    }

    /// <summary>
    /// Turns off continuous emission on the legacy emitters in every combo list; the particle
    /// system items are left as they are.
    /// </summary>
    public void GameOver() {
        foreach (int key in _enemyComboParticlesEmitSystems.Keys) {
            foreach (object obj in _enemyComboParticlesEmitSystems[key]) {
                if ((obj as ParticleEmitter) != null) {
                    (obj as ParticleEmitter).emit = false;
                }
                else if ((obj as ParticleSystem) != null) {
                }
            }
        }
    }

    /// <summary>
    /// Clears fragments, combo and no-combo effects, rain hits and trails; shield, wall-pill, bomb
    /// and debug rigs are not touched here.
    /// </summary>
    public void ResetAllParticles() {
        ResetFragObjects();
        ResetEnemyComboParticles();
        ResetEnemyNoComboParticles();
        ResetRainHits();
        ResetEnemyTrails();
    }

    /// <summary>
    /// Deactivates every pooled fragment so nothing stays visible; the pools and their next-index
    /// counters are kept as they are.
    /// </summary>
    private void ResetFragObjects() {
        foreach (int key in _enemyNullFragObjects.Keys) {
            foreach (GameObject obj in _enemyNullFragObjects[key]) {
                obj.SetActive(false);
            }
        }
        foreach (int key in _enemyFragObjects.Keys) {
            foreach (GameObject obj in _enemyFragObjects[key]) {
                obj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Clears all combo particles and parks each emitter or system at y = -3000.
    /// </summary>
    private void ResetEnemyComboParticles() {
        foreach (int key in _enemyComboParticlesEmitSystems.Keys) {
            foreach (object obj in _enemyComboParticlesEmitSystems[key]) {
                if ((obj as ParticleEmitter) != null) {
                    (obj as ParticleEmitter).ClearParticles();
                    (obj as ParticleEmitter).transform.position = Vector3.down * 3000f;
                }
                else if ((obj as ParticleSystem) != null) {
                    (obj as ParticleSystem).Clear(true);
                    (obj as ParticleSystem).transform.position = Vector3.down * 3000f;
                }
            }
        }
    }

    private void ResetEnemyNoComboParticles() {
        foreach (ParticleEmitter emitter in _enemyNoComboEmitters) {
            emitter.ClearParticles();
        }
        foreach (ParticleSystem sys in _enemyNoComboSystems) {
            sys.Clear(true);
        }
    }

    /// <summary>
    /// Enumerating a Transform yields its direct children, so each direct child of the rain
    /// controller clears its particle system.
    /// </summary>
    private void ResetRainHits() {
        foreach (Transform t in rainHitController.transform) {
            t.particleSystem.Clear(true);
        }
    }

    /// <summary>
    /// Clears live trail particles for every color; the registered transforms in EmitLists are
    /// kept.
    /// </summary>
    private void ResetEnemyTrails() {
        foreach (int i in _trailEmitters.Keys) {
            foreach (ParticleEmitter emitter in _trailEmitters[i]) {
                emitter.ClearParticles();
            }
        }
        foreach (int i in _trailSystems.Keys) {
            foreach (ParticleSystem emitter in _trailSystems[i]) {
                emitter.Clear(true);
            }
        }
    }

    /// <summary>
    /// Overlapping calls each start their own coroutine and both lerp from the same _lastScale, so
    /// their scale writes interleave every frame.
    /// </summary>
    public void ScaleFragSizes(Vector3 newSize, float time) {
        StartCoroutine(ScaleOverTime(newSize, time));
    }

    /// <summary>
    /// The lerp factor is currentTime / time, so with time 0.5 the scale is halfway at 0.25
    /// seconds; the first frame applies _lastScale exactly, and a time of zero or less skips the
    /// loop and jumps straight to newSize.
    /// </summary>
    private IEnumerator ScaleOverTime(Vector3 newSize, float time) {
        float currentTime = 0.0f;
        Vector3 thisSize = Vector3.zero;
        while (currentTime < time) {
            thisSize = Vector3.Lerp(_lastScale, newSize, currentTime / time);
            currentTime += Time.deltaTime;
            SetFragScales(thisSize);
            yield return false;
        }
        SetFragScales(newSize);
        _lastScale = newSize;
    }

    /// <summary>
    /// Sets localScale on every pooled fragment root, active or not, so objects handed out later
    /// already have the current size.
    /// </summary>
    private void SetFragScales(Vector3 newScale) {
        foreach (int key in _enemyFragObjects.Keys) {
            foreach (GameObject obj in _enemyFragObjects[key]) {
                obj.transform.localScale = newScale;
            }
        }
        foreach (int key in _enemyNullFragObjects.Keys) {
            foreach (GameObject obj in _enemyNullFragObjects[key]) {
                obj.transform.localScale = newScale;
            }
        }
    }

    #region Visualizer Studio Debug    

    /// <summary>
    /// Recolors only particles alive at the time of the call to white, keeping their alpha;
    /// particles emitted afterwards keep their usual color. The color-shield lists and the bomb
    /// powerup system are not included.
    /// </summary>
    public void WhiteAllTrails() {
        for (int i = 0; i < enemyTrailEmitters.Length; i++) {
            if (enemyTrailEmitters[i] == null) {
                continue;
            }
            foreach (ParticleEmitter emitter in _trailEmitters[i]) {
                WhiteTrail(emitter);
            }
            foreach (ParticleSystem emitter in _trailSystems[i]) {
                WhiteTrail(emitter);
            }
        }
        foreach (ParticleEmitter emitter in _enemyNoComboEmitters) {
            WhiteTrail(emitter);
        }
        foreach (ParticleEmitter emitter in _enemyWallPillEmitters) {
            WhiteTrail(emitter);
        }
        foreach (ParticleEmitter emitter in _enemyShieldEmitters) {
            WhiteTrail(emitter);
        }
        foreach (ParticleEmitter emitter in _debugEmitters) {
            WhiteTrail(emitter);
        }
        foreach (ParticleEmitter emitter in _bombEmitters) {
            WhiteTrail(emitter);
        }

        foreach (ParticleSystem emitter in _enemyNoComboSystems) {
            WhiteTrail(emitter);
        }
        foreach (ParticleSystem emitter in _enemyWallPillSystems) {
            WhiteTrail(emitter);
        }
        foreach (ParticleSystem emitter in _enemyShieldSystems) {
            WhiteTrail(emitter);
        }
        foreach (ParticleSystem emitter in _debugSystems) {
            WhiteTrail(emitter);
        }
        foreach (ParticleSystem emitter in _bombSystems) {
            WhiteTrail(emitter);
        }

        foreach (int key in _enemyComboParticlesEmitSystems.Keys) {
            foreach (Object obj in _enemyComboParticlesEmitSystems[key]) {
                if (obj as ParticleSystem != null) {
                    WhiteTrail(obj as ParticleSystem);
                }
                if ((obj as ParticleEmitter) != null) {
                    WhiteTrail(obj as ParticleEmitter);
                }
            }
        }
    }
    
    /// <summary>
    /// Builds white from each particle's own alpha, then assigns the changed array back to
    /// particles so the emitter takes the new colors.
    /// </summary>
    private void WhiteTrail(ParticleEmitter partEm) {
        Particle[] parts = partEm.particles;
        for (int i = 0; i < parts.Length; i++) {
            parts[i].color = new Color(1, 1, 1, parts[i].color.a);
        }
        partEm.particles = parts;
    }

    /// <summary>
    /// The buffer is sized to the current particle count, filled by GetParticles, and the same
    /// count is written back with SetParticles.
    /// </summary>
    private void WhiteTrail(ParticleSystem partSys) {
        ParticleSystem.Particle[] parts = new ParticleSystem.Particle[partSys.particleCount];
        partSys.GetParticles(parts);
        for (int i = 0; i < parts.Length; i++) {
            parts[i].color = new Color32(255, 255, 255, parts[i].color.a);
        }
        partSys.SetParticles(parts, parts.Length);
    }
    #endregion
}
