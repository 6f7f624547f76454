/*
 * Runs the trophy room scene. Awake picks which zone to show, fills its statue slots, enables the
 * zone-switch buttons only for neighbours that exist and were visited, and starts an appear
 * animation behind a fade from black. Start then creates one statue per frame, back to front.
 * Focus changes start pending statues, and LateUpdate blends background and vignette colours
 * between neighbouring statues while the scroll moves. Switching zones stores a ZoneLoadInfo on
 * ApplicationManager and plays the disappear animation. Its fade-out reloads the scene, and the
 * new Awake reads that record back. Statues reach this object through the static Instance, which
 * is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace TrophyRoom
{
    public class Cycle : CycleScroll
    {
        public Material tintMaterial;
        [Header("Images")]
        public Image background;
        public Image[] vignette;
        public SpriteRenderer fade;
        [Header("Buttons")]
        public Button closeButton;
        public Button nextZoneButton;
        public Button previousZoneButton;
        [Header("Texts")]
        public TextMeshProUGUI zoneTitle;
        public TextMeshProUGUI areaTitle;

        /// <summary>
        /// The zone asset chosen in Awake. Its statues array is filled slot by slot in
        /// InitializeActiveZoneStatues and read by input and colour code.
        /// </summary>
        internal ZoneInitializer activeZone;

        private Animator anim;

        public static Cycle Instance { get; set; }

        protected override void Awake()
        {
            // Only the first Cycle takes the singleton slot. OnDestroy clears it, so the Cycle of
            // a reloaded scene can take it again.
            if (Instance == null)
                Instance = this;

            anim = GetComponent<Animator>();
            
            var unlockedZones = Zone.Group.Playable.ToList();
            ZoneLoadInfo previous = ApplicationManager.Instance.trophyRoomPreviousZone;
            int activeZoneIndex = 0;

            // After a zone switch, the stored direction's integer value is subtracted from the old
            // zone's index. For example, old index 3 with a direction worth 1 gives 2. The result
            // is used directly as a list index, so it must fall inside the list.
            if (previous != null)
                activeZoneIndex = unlockedZones.IndexOf(previous.previouslyLoaded) - (int)previous.previousDisappearDirection;
            else
                activeZoneIndex = unlockedZones.IndexOf(Zone.Loaded);

            // Must come before Populate, which reads mapZone. Populate also adds to this Cycle's
            // itemCount and may overwrite focusIndex, all before base.Awake runs.
            activeZone = ZoneInitializer.GetFromAsset(zone: unlockedZones[activeZoneIndex]);
            background.sprite = activeZone.background;
            activeZone.Populate(ref focusIndex);

            var activeZoneIndex2 = unlockedZones.IndexOf(activeZone.mapZone.type);
            // A result of Zone.Type.None means there is no neighbour on that side. The buttons
            // below treat it as disabled.
            var prev = Zone.Group.GetPreviousInGroup(activeZone.mapZone.type, Zone.Group.Playable);
            var next = Zone.Group.GetNextInGroup(activeZone.mapZone.type, Zone.Group.Playable);

            previousZoneButton.interactable = prev != Zone.Type.None && Zone.HasBeenVisited(prev);
            nextZoneButton.interactable = next != Zone.Type.None && Zone.HasBeenVisited(next);

            closeButton.onClick.AddListener(() =>
            {
                // Clearing the record makes the next visit open on Zone.Loaded and use the default
                // appear direction.
                ApplicationManager.Instance.trophyRoomPreviousZone = null;
                SceneLoader.Load("Map", true);
            });

            base.Awake();

            // Down is the default for a plain entry from the map. When the record survives from a
            // zone switch, the appear uses the negated integer value of the direction the old zone
            // left with. The record is not cleared here, so it stays until Close or another switch
            // replaces it.
            Direction direction = Direction.Down;
            
            if (ApplicationManager.Instance.trophyRoomPreviousZone != null)
            {
                Direction previousDisappearDirection = ApplicationManager.Instance.trophyRoomPreviousZone.previousDisappearDirection;
                direction = (Direction)(-(int)previousDisappearDirection);
            }

            ConveyorMovement(direction: direction, trigger: Strings.AnimatorParameters.Appear);
        }

        protected override void Start()
        {
            base.Start();
            
            zoneTitle.text = activeZone.DisplayName;
            // Statue creation starts only after base.Start, since it reads points and focusIndex.
            StartCoroutine(InitializeActiveZoneStatues());

            if (CutsceneManager.ShouldPlay(CutsceneOld.Timing.OnSceneLoaded))
            {
                CutsceneManager.Play();
            }
        }
        
        /// <summary>
        /// The slot order from points is reversed, so slots are created from front to back, one per
        /// frame. When the focus slot is created, the background and vignette take that statue's
        /// colours at once. The static isInitialized flag is set only after every slot has been
        /// created.
        /// </summary>
        private IEnumerator InitializeActiveZoneStatues()
        {
            List<int> orderedBackToFrontFlat = points.OrderBackToFrontFlat();
            orderedBackToFrontFlat.Reverse();

            for (int i = 0; i < orderedBackToFrontFlat.Count; i++)
            {
                int orderedIndex = orderedBackToFrontFlat[i];

                this.activeZone.InitializeItem(rect: points[orderedIndex].transform, index: orderedIndex);

                if (orderedIndex == focusIndex)
                {
                    // statues[orderedIndex] was assigned by InitializeItem just above, so the
                    // lookup here already has the new statue.
                    background.color = this.activeZone.statues[orderedIndex].backgroundColors.light;

                    foreach (Image image in vignette)
                        image.color = this.activeZone.statues[orderedIndex].backgroundColors.dark;
                }

                // wait for object to actually be initialized
                yield return new WaitForEndOfFrame();
            }

            ZoneInitializer.isInitialized = true;
        }

        private void OnDestroy()
        {
            Instance = null;
            // Reset so that the next scene load repopulates from scratch.
            ZoneInitializer.isInitialized = false;
        }

        /// <summary>
        /// Input is ignored while the event system is off (during fades and appear or disappear
        /// animations) or while a cutscene plays. A press on the scroll content after the appear
        /// animation clears the area title and restarts the churn on every unfinished statue except
        /// the focused one. base.OnPress runs in all other cases.
        /// </summary>
        public override void OnPress()
        {
            if (!eventSystem.activeInHierarchy || CutsceneOld.IsPlaying)
                return;

            // -1 is the pointer id for the mouse. With touches, the id of the first touch is used
            // instead.
            int fingerID = -1;

            if (Input.touchCount > 0)
                fingerID = Input.GetTouch(0).fingerId;

            if (EventSystem.current.IsPointerOverGameObject(pointerId: fingerID))
            {
                if (EventSystem.current.currentSelectedGameObject != null)
                {
                    if (EventSystem.current.currentSelectedGameObject == this.scroll.content.gameObject)
                    {
                        this.areaTitle.text = string.Empty;

                        if (this.anim.GetBool(Strings.AnimatorParameters.HasAppeared))
                        {
                            // First throws if no statue sits on the focused item's point, so every
                            // slot must already have its statue.
                            Statue clickedStatue = activeZone.statues.First(s => s.parentPoint == focusItem.transform);

                            // used to stop the churn animation as soon as the player interrupts it
                            foreach (Statue statue in activeZone.statues)
                            {
                                if (statue != clickedStatue)
                                    if (statue.status != Status.Final)
                                        statue.RestartChurning();
                            }
                        }
                    }
                }
            }

            base.OnPress();
        }

        protected override void OnItemFocused(Point point)
        {
            // Only after the appear animation, so statues created mid-animation are not started
            // early. Statue.Initialize ignores repeat calls while one is running.
            if (this.anim.GetBool(Strings.AnimatorParameters.HasAppeared))
            {
                var statue = activeZone.statues.First(s => s.parentPoint == point.transform);

                if (statue.status == Status.Pending)
                    statue.Initialize();

                this.areaTitle.text = Area.DisplayName(statue.area);
            }
        }

        /// <summary>
        /// While the scroll moves, the centre point's orientation tells which neighbour is leaving.
        /// The neighbour's distance divided by maxDistance gives the blend. For example,
        /// Prev.Distance 30 with maxDistance 120 gives t = 0.25, a quarter of the way from the
        /// neighbour's colours to the centre statue's. A stationary scroll keeps the last colours.
        /// </summary>
        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (!this.Stationary)
            {
                Statue focusStatue = activeZone.statues.First(s => s.parentPoint == this.points.Center.transform);
                
                if (this.points.Center.Orientation == Orientation.Right)
                {
                    Statue prevStatue = activeZone.statues.First(s => s.parentPoint == this.points.Prev.transform);
                    float t = this.points.Prev.Distance / this.maxDistance;
                    LerpBackgroundColor(fromColors: prevStatue.backgroundColors, toColors: focusStatue.backgroundColors, t: t);
                }
                else if  (this.points.Center.Orientation == Orientation.Left)
                {
                    Statue nextStatue = activeZone.statues.First(s => s.parentPoint == this.points.Next.transform);
                    float t = this.points.Next.Distance / this.maxDistance;
                    LerpBackgroundColor(fromColors: nextStatue.backgroundColors, toColors: focusStatue.backgroundColors, t: t);
                }
            }
        }

        /// <summary>
        /// Light colours go to the background and dark colours to every vignette image. Color.Lerp
        /// clamps t to 0–1.
        /// </summary>
        private void LerpBackgroundColor(Statue.ColorSettings fromColors, Statue.ColorSettings toColors, float t)
        {
            background.color = Color.Lerp(fromColors.light, toColors.light, t);

            foreach (Image image in vignette)
                image.color = Color.Lerp(fromColors.dark, toColors.dark, t);
        }

        public void ZonePreviousLoad()
        {
            // Up marks moving to the previous zone and Down moving to the next. The next Awake
            // reads this value back to pick the index and the appear direction.
            SetupZoneLoadInfo(Direction.Up);
        }

        public void ZoneNextLoad()
        {
            SetupZoneLoadInfo(Direction.Down);
        }

        /// <summary>
        /// The record must be written before the disappear starts. Its fade-out ends by reloading
        /// the scene, and the new Awake reads the record then.
        /// </summary>
        public void SetupZoneLoadInfo(Direction direction)
        {
            ApplicationManager.Instance.trophyRoomPreviousZone = new ZoneLoadInfo()
            {
                previousDisappearDirection = direction,
                previouslyLoaded = this.activeZone.mapZone.type
            };

            ConveyorMovement(direction: direction, trigger: Strings.AnimatorParameters.Disappear);
        }
        
        public void ReloadScene()
        {
            SceneManager.LoadScene("TrophyRoom");
        }
        
        public void Shake()
        {
            StartCoroutine(ShakeCoroutine());
        }

        public void Appear(Direction direction)
        {
            StartCoroutine(AppearCoroutine(direction: direction));
        }

        public void Disappear(Direction direction)
        {
            StartCoroutine(DisappearCoroutine(direction: direction));
        }

        /// <summary>
        /// Shared path for appear and disappear. Only the Appear trigger fades in. Any other
        /// trigger fades out, and the fade-out ends in a scene reload.
        /// </summary>
        public void ConveyorMovement(Direction direction, int trigger)
        {
            anim.SetInteger(id: Strings.AnimatorParameters.Direction, value: (int)direction);
            anim.SetTrigger(id: trigger);
            StartCoroutine(Fade(fadeIn: trigger == Strings.AnimatorParameters.Appear));
        }
        
        /// <summary>
        /// IsShaking stays true for 0.75 seconds of game time, checked once per frame, and is then
        /// cleared.
        /// </summary>
        private IEnumerator ShakeCoroutine()
        {
            float shakeTime = Time.time + 0.75f;
            anim.SetBool(id: Strings.AnimatorParameters.IsShaking, true);
            
            while (shakeTime > Time.time)
                yield return new WaitForEndOfFrame();

            anim.SetBool(id: Strings.AnimatorParameters.IsShaking, false);
        }

        /// <summary>
        /// The fade runs in parallel. Input stays off until the animator sets HasAppeared.
        /// </summary>
        private IEnumerator AppearCoroutine(Direction direction)
        {
            StartCoroutine(Fade(fadeIn: true));
            eventSystem.SetActive(false);
            anim.SetInteger(id: Strings.AnimatorParameters.Direction, value: (int)direction);
            anim.SetTrigger(id: Strings.AnimatorParameters.Appear);

            while (!anim.GetBool(id: Strings.AnimatorParameters.HasAppeared))
                yield return new WaitForEndOfFrame();

            eventSystem.SetActive(true);
        }

        /// <summary>
        /// Input is never turned back on here, because the parallel fade-out reloads the scene.
        /// </summary>
        private IEnumerator DisappearCoroutine(Direction direction)
        {
            StartCoroutine(Fade(fadeIn: false));
            eventSystem.SetActive(false);
            anim.SetInteger(id: Strings.AnimatorParameters.Direction, value: (int)direction);
            anim.SetTrigger(id: Strings.AnimatorParameters.Disappear);

            while (!anim.GetBool(id: Strings.AnimatorParameters.HasDisappeared))
                yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Alpha starts at 1 to fade in and at 0 to fade out, and moves 2 units per second, so a
        /// full fade takes about half a second (about 0.033 per frame at 60 fps). The loop stops
        /// within 0.01 of the target. Fading in turns input back on; fading out reloads the scene.
        /// </summary>
        private IEnumerator Fade(bool fadeIn)
        {
            eventSystem.SetActive(false);
            fade.color = new Color(0, 0, 0, fadeIn ? 1 : 0);
            float targetAlpha = fadeIn ? 0 : 1;
            float speed = 2 * (fadeIn ? -1 : 1);

            while (!fade.color.a.IsApproximatelyEqual(targetAlpha, 0.01f))
            {
                Color col = fade.color;
                col.a = Mathf.Clamp01(col.a + Time.deltaTime * speed);
                fade.color = col;
                yield return new WaitForEndOfFrame();
            }

            fade.color = new Color(0, 0, 0, targetAlpha); // ensure target alpha is reached
            
            if (fadeIn)
                eventSystem.SetActive(true);
            else
                ReloadScene();
        }
    }
}
