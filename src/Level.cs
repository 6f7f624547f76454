/*
 * Builds and holds the playable level from a Model.Level. Start fills a static array of per-column
 * linked lists of ground, puts hole sprites in empty cells from the deepest ground or player
 * altitude up to the surface, then creates objects, misc images, misc prefabs and quests unless
 * the image editor is creating. The static helpers Ground, DigOut, Hole and GetSurroundingFields
 * read that array and Instance, so they need Awake and Start to have run. DigOut takes a tile out
 * of its column, marks a hole, notifies listeners and awards playtime score. Score, coins and the
 * level score table are also kept here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class Level : MonoBehaviour {

    public AllPrefabs prefabs;
    public GameObject groundHolePrefab;
    public Transform groundHolesParent;
    public Transform frontMiscImagesParent;
    public Transform staticMiscImagesParent;
    public Transform specialGround;
    public GameObject playtimeScorePrefab;
    
    /// <summary>
    /// Awake overwrites this on every instance, so the last level to wake is the one the static
    /// helpers use.
    /// </summary>
    public static Level Instance;
    /// <summary>
    /// Set in Start to one above the surface altitude; FluidInflow clamps its height to this.
    /// </summary>
    internal int Height;
    
    internal TrophyManager.TrophyItem CurrentTrophy;

    private static ObjectPool _playtimeScorePool;

    public class LevelChangeEvent : UnityEvent<Ground, DigInitiator> {}

    public LevelChangeEvent OnLevelChange = new LevelChangeEvent();

    private int width, height;

    public GraphicsSet graphicsSet;

    /// <summary>
    /// Indexed by x; each list holds that column's ground in the order the model lists it. Lookups
    /// assume ascending y, and each Ground keeps its node so DigOut can remove it without
    /// searching.
    /// </summary>
    internal static LinkedList<Ground>[] level;

    public event Quest.EventNoParams GroundDugOut = delegate { };
    internal float currentEnemyZOffset;
    internal Model.Level model;

    public ObservedValue<int> score = new ObservedValue<int>(0);
    public ObservedValue<int> coins = new ObservedValue<int>(0);

    internal List<Coordinates> allLadders = new List<Coordinates>();

    /// <summary>
    /// Marks cells that already have a hole sprite, indexed [x][y], so Hole never places two.
    /// </summary>
    private bool[][] didPlaceHole;

    public SpriteRenderer groundRenderer;
    private SpriteRenderer groundHoleRenderer;
    /// <summary>
    /// Stands in for neighbours outside the grid in GetSurroundingFields, so edges read as
    /// unbreakable ground instead of null.
    /// </summary>
    private Ground NON_PASSARAN;

    void Awake() {
        Instance = this;
        var nonPassaran= new GameObject("NON PASSARAN", new System.Type[]{ typeof(UndestructableGround)});
        NON_PASSARAN = nonPassaran.GetComponent<UndestructableGround>();
        NON_PASSARAN.transform.parent = specialGround;

        // The pet comes from PlayerPrefs with None as default; Enum.Parse throws if the stored
        // text is not a PetType name.
        prefabs.pet = (PetType) System.Enum.Parse(typeof(PetType), PlayerPrefs.GetString(PP_USED_PET, PetType.None.ToString()));
    }

    public static Ground Ground(Coordinates c) {
        return Ground(c.x, c.y);
    }

    public static Ground Ground(int x, int y) {
        // Columns outside the array and negative rows have no ground; rows above the top need the
        // list walk.
        if (x < 0 || x >= level.Length) return null;
        if (y < 0) return null;

        // The walk stops once it passes y. Example: a column with ground at y 0, 1 and 4 asked for
        // y 3 checks 0 and 1, then meets 4 > 3 and returns null.
        for(var node = level[x].First; node != null; node = node.Next) {
            if(node.Value.Location.y == y) {
                return node.Value;
            }

            if(node.Value.Location.y > y) {
                return null;
            }
        }

        return null;
    }

    void Start() {
        _playtimeScorePool = new ObjectPool("Playtime Score Pool", playtimeScorePrefab, 8);
        Height = model.SurfaceAltitude + 1;
        score.OnValueChange += PlayScoreAnimation;

        width = model.Width;
        height = model.Height;
        level = new LinkedList<Ground>[width];
        didPlaceHole = new bool[width][];
        for(int x = 0; x < width; x++) {
            level[x] = new LinkedList<Ground>();
            // Each column gets height + 10 rows of hole flags, which is the range of y that Hole
            // can mark.
            didPlaceHole[x] = new bool[height + 10];
        }

        foreach(var g in model.ground) {
            var newGround = Instantiate(prefabs.Ground(g.Type).prefab);
            newGround.transform.position = g.location.ToPos();
            // Child 0 holds ground tiles and child 1 holds objects.
            newGround.transform.parent = transform.GetChild(0);

            var img = newGround.GetComponent<Ground>();
            var node = level[g.location.x].AddLast(img);

            img.Initialize(g.location, g);
            // The node handle lets DigOut remove the tile from its column directly.
            img.node = node;
        }

        // A cursor walks each column's list alongside y. Example: deepest altitude 2, ground at 3
        // and 5, surface 6: y 0 and 1 are skipped, holes go at 2, 4 and 6, and the cursor advances
        // at 3 and 5.
        for (int x = 0; x < model.Width; x++) {
            int y = 0;
            var groundNode = level[x].First;
            for (; y <= model.SurfaceAltitude; y++) {
                if(y >= model.DeepestGroundOrPlayerAltitude && (groundNode == null || groundNode.Value.Location.y > y)) {
                    var hole = Instantiate(groundHolePrefab);
                    hole.transform.position = new Vector3(x, y);
                    hole.transform.parent = groundHolesParent;
                    didPlaceHole[x][y] = true;
                    // The first hole's renderer is kept so Hole can give later holes the same
                    // material.
                    if(groundHoleRenderer == null) {
                        groundHoleRenderer = hole.GetComponent<SpriteRenderer>();
                    }
                }

                if (groundNode != null && groundNode.Value.Location.y == y) {
                    groundNode = groundNode.Next;
                }
            }
        }

        if (!LevelImages.isCreating) {
            foreach (var iObj in model.objects) {
                var newObject = Instantiate(prefabs.Object(iObj.Type).prefab);
                var activeObj = newObject.GetComponent<ActiveObject>();
                activeObj.Initialize(iObj);
                // Ladder locations are recorded for IsLadderGround.
                if(iObj.Type == SpawnableObjectType.Ladder){
                    allLadders.Add(iObj.location);
                }

                // Position and parent are set after Initialize, so this position replaces any the
                // object set for itself there.
                newObject.transform.position = iObj.location.ToPos();
                newObject.transform.parent = transform.GetChild(1);
                if(iObj.Type == SpawnableObjectType.Teleport){
                    var spriteRendererComponents = newObject.GetComponentsInChildren<SpriteRenderer>();
                    // Each teleport renderer takes the order computed from the teleport's cell,
                    // minus one more per renderer: the first gets the base order, the second base
                    // - 1, and so on.
                    var placeOver = 0; //Determines order of placed over objects that are equal
                    for(var i = 0; i < spriteRendererComponents.Length; i++){
                        var position = (Vector2)(newObject.transform.parent.position + newObject.transform.localPosition);
                        spriteRendererComponents[i].sortingOrder = global::Ground.CalculateSortingLayerOrder(new Coordinates(position)) - placeOver;
                        placeOver++;
                    }
                }
            }

            Dictionary<string, Sprite> images = new Dictionary<string, Sprite>();

            // Found sprites are cached by name; a name with no match returns null and is not
            // cached, so it is searched again next time.
            SpriteDelegate GetSprite = delegate (string name) {
                if(images.ContainsKey(name)) return images[name];
                foreach(var img in graphicsSet.miscImages) {
                    if(img.name.Equals(name)) {
                        images[name] = img;
                        return img;
                    }
                }
                return null;
            };

            NewImageDelegate PlaceImage = delegate(Model.MiscImage model) {
                GameObject newImgGameObj = new GameObject("Misc Image", new System.Type[] {typeof(SpriteRenderer)});
                SpriteRenderer img = newImgGameObj.GetComponent<SpriteRenderer>();
                ApplyImageModel(img, model);
                img.sprite = GetSprite(model.name);
                return img;
            };

            if (this.model.frontImages != null) {
                foreach (var iMiscImage in this.model.frontImages) {
                    var img = PlaceImage(iMiscImage);
                    img.transform.parent = frontMiscImagesParent;
                    // Front images share the ground renderer's material.
                    img.material = groundRenderer.material;
                }
            }

            if (this.model.staticImages != null) {
                foreach (var iMiscImage in this.model.staticImages) {
                    var img = PlaceImage(iMiscImage);
                    img.transform.parent = staticMiscImagesParent;
                }
            }

            if(this.model.prefabs != null && graphicsSet.miscPrefabs.Length > 0) {
                foreach(var prf in this.model.prefabs) {
                    // Each model prefab name must match an entry in miscPrefabs, since First
                    // throws when none does.
                    var go = graphicsSet.miscPrefabs.First(x => x.name.Equals(prf.name));
                    if(go != null) {
                        var newObj = Instantiate(go);
                        ApplyTransformModel(newObj.transform, prf);
                        newObj.transform.parent = staticMiscImagesParent;
                    }
                }
            }

            // Quests start only when this model is the application's current level.
            if (this.model == ApplicationManager.Instance.CurrentLevel) {
                if (this.model.quests != null) {
                    foreach (var iQuest in this.model.quests) {
                        iQuest.Init(iQuest.HowManyForQuest, GameManager.instance);
                    }
                }
            }
        }
      
        // A pet is set up only outside both editing modes and when one is selected.
        if (!LevelCreator.isCreating && !LevelImages.isCreating && PetManager.Instance.selectedPet != null) {
            PetManager.Instance.InitializePet();
        }
    }
    
    // The quests listen to static pickup events; a level left behind stops counting for the next one.
    void OnDestroy() {
        if (model != null && model.quests != null) {
            foreach (var iQuest in model.quests) {
                iQuest.Shutdown();
            }
        }
    }

    private void ApplyImageModel(SpriteRenderer img, Model.MiscImage imgModel) {
        Color color = Color.white;
        // The model keeps the colour without a leading "#".
        ColorUtility.TryParseHtmlString("#" + imgModel.color, out color);
        img.color = color;
        // An invalid sorting layer ID leaves the renderer's own layer.
        if(SortingLayer.IsValid(imgModel.sortingLayerID)){
            img.sortingLayerID = imgModel.sortingLayerID;
        }
        img.sortingOrder = imgModel.layerOrderIndex;
        ApplyTransformModel(img.transform, imgModel);
        // Depth follows the layer order: index 5 gives z -0.05 and index 20 gives z -0.2.
        img.transform.position = new Vector3(img.transform.position.x, img.transform.position.y, -imgModel.layerOrderIndex / 100f);
    }

    private void ApplyTransformModel(Transform trans, Model.MiscPrefab objModel) {
        // Converting from Vector2 sets z to 0; ApplyImageModel replaces z afterwards.
        trans.position = new Vector2(objModel.x, objModel.y);
        trans.rotation = Quaternion.Euler(0f, 0f, objModel.rotation);
        trans.localScale = new Vector3(objModel.scaleX, objModel.scaleY, 1f);
    }

    public static void DigOut(Ground ground, DigInitiator initiator = DigInitiator.Player) {
        var x = ground.Location.x;
        var y = ground.Location.y;

        // The tile leaves its column before anything else, so listeners that call Ground already
        // see the cell empty.
        level[x].Remove(ground.node);
        Hole(ground.Location);
        ground.OnDig();
        // Listeners hear of the change before Destroy is called on the tile.
        Instance.OnLevelChange.Invoke(ground, initiator);
        Destroy(ground.gameObject);
        Instance.GroundDugOut();

        GroundType[] allowedTypes = new GroundType[]{GroundType.Regular, GroundType.Dynamite, GroundType.ThorsHammer};
        // Regular, dynamite and hammer tiles always score; cracked tiles score only when the
        // player digs them.
        if(allowedTypes.Contains(ground.Type) || (ground.Type == GroundType.Cracked && initiator == DigInitiator.Player)){
            Level.IncreasePlaytimeScore(PlayTimeScore.Types.Dig, ground.Location.ToPos());
        }
    }

    //Placing hole in ground
    public static void Hole(Coordinates c) {
        //It is already a hole
        if(Instance.didPlaceHole[c.x][c.y]) return;

        var newHole = Instantiate(Instance.groundHolePrefab);
        newHole.transform.position = new Vector3(c.x, c.y);
        newHole.transform.parent = Instance.groundHolesParent;
        // Each new hole takes the material of the first hole placed in Start.
        newHole.GetComponent<SpriteRenderer>().material = Instance.groundHoleRenderer.material;
        Instance.didPlaceHole[c.x][c.y] = true;
    }

    public static SurroundingFields GetSurroundingFields(Coordinates c) {
        // Neighbours past the left, right or bottom edge become NON_PASSARAN; above has no bound
        // and gives null where there is no ground.
        return new SurroundingFields{
            above = Ground(c.x, c.y + 1),
            aboveLeft = c.x > 0 ? Ground(c.x - 1, c.y + 1) : Instance.NON_PASSARAN,
            aboveRight = c.x < level.Length- 1 ? Ground(c.x + 1, c.y + 1) : Instance.NON_PASSARAN,
            left = c.x > 0 ? Ground(c.x - 1, c.y) : Instance.NON_PASSARAN,
            right = c.x < level.Length - 1 ? Ground(c.x + 1, c.y) : Instance.NON_PASSARAN,
            below = c.y > 0 ? Ground(c.x, c.y - 1) : Instance.NON_PASSARAN,
            belowLeft = (c.y > 0 && c.x > 0) ? Ground(c.x - 1, c.y - 1) : Instance.NON_PASSARAN,
            belowRight = (c.y > 0 && c.x < level.Length - 1) ? Ground(c.x + 1, c.y - 1) : Instance.NON_PASSARAN,
        };
    }

    private void PlayScoreAnimation() {
        GameReferences.Instance.uiAnimator.SetTrigger(Strings.AnimatorParameters.SidebarScoreReact);
    }

    public static bool IsLadderGround(Coordinates c){
        if(Instance.allLadders.Count == 0) return false;
        return Instance.allLadders.Contains(c);
    }

    /// <summary>
    /// Only y is tested, strictly inside the camera's bottom and top edges; x is ignored.
    /// </summary>
    public static bool IsVisibleOnCamera(Coordinates c){
        Vector2 pos = c.ToPos();
        Camera camera = GameReferences.Instance.camera.GetComponent<Camera>();
        Vector3 screenBottom = camera.ScreenToWorldPoint(new Vector3(0, 0, camera.nearClipPlane));
        Vector3 screenTop = camera.ScreenToWorldPoint(new Vector3(0, Screen.height, camera.nearClipPlane));
        float yMin = screenBottom.y;
        float yMax = screenTop.y;
        return pos.y > yMin && pos.y < yMax;
    }

    public static void IncreasePlaytimeScore(PlayTimeScore.Types scoreType, Vector3 pos, int bonus = 0){
        // No floating score appears in the level creator.
        if(LevelCreator.isCreating){
            return;
        }

        // Each score popup comes from the shared pool of eight, placed at pos.
        var ptScore = _playtimeScorePool.GetInstance(pos).GetComponent<PlayTimeScore>();
        ptScore.Initialize(scoreType, bonus);
    }

    private static Dictionary<int, int> _levelScores;

    private static Dictionary<int, int> InitializeLevelScores() {
        return new Dictionary<int, int>(){
            {1, 26240}
        };
    }

    public static Dictionary<int, int> LevelScores {
        get{
            // The table is built on first use and then reused.
            _levelScores = _levelScores ?? InitializeLevelScores();
            return _levelScores;
        }
    }

    private const int DEFAULT_SCORE = 50000;
    /// <summary>
    /// Returns the table's entry for the level, otherwise 50000. Example: level 1 returns its entry
    /// and level 2 returns 50000; an entry of -1 also falls back to 50000.
    /// </summary>
    public static int DefaultScore(int level){
        int score = -1;
        if(!LevelScores.TryGetValue(level, out score)) {
            score = -1;
        }

        return (score != -1) ? score : DEFAULT_SCORE;
    }
    
    private const string PP_USED_PET = "CurrentlyUsedPet";
    private delegate Sprite SpriteDelegate(string spriteName);
    private delegate SpriteRenderer NewImageDelegate(Model.MiscImage model);
}
