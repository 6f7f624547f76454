/*
 * Holds a character's accessory and animates it between two poses, active and passive. Each pose
 * is a child object that gets reparented to transforms the owner supplies for that type. Carrier
 * keeps at most one accessory per owner and swaps it on pickup by spawning the matching prefab
 * from the level's graphics set. Initialize wires both poses, chooses the starting pose from
 * owner.ShouldActivelyCarry, then builds a Phase state machine that Update steps every frame.
 * Appearing fades _LerpAmount up, Active and Passive follow the owner's flag, and Disappearing
 * fades and shrinks the pose before entering None destroys everything.
 */
using Gamelogic.Extensions;
using System.Linq;
using UnityEngine;

public class Accessory : MonoBehaviour
{
    #region INTERFACES & ENUMS & STRUCTS
    /// <summary>
    /// When the same type is picked up again, an accessory implementing this is counted up instead
    /// of being replaced.
    /// </summary>
    public interface ICountable
    {
        void IncreaseCount();
        void DecreaseCount();
    }
    /// <summary>
    /// ShouldActivelyCarry is polled every frame by the Active and Passive phases, so changing it
    /// is enough to switch poses.
    /// </summary>
    public interface IOwner
    {
        Carrier Carrying { get; set; }
        Settings[] CarryingSettings { get; }
        bool ShouldActivelyCarry { get; }
    }
    /// <summary>
    /// The constructor casts the owner to Character, and HandlePickup places the new item at
    /// character.transform, so pickups need an owner that is a Character.
    /// </summary>
    public class Carrier
    {
        private IOwner owner;
        private Character character;
        public Carrier(IOwner owner)
        {
            this.owner = owner;
            this.character = owner as Character;
        }
        public Accessory Item { get; set; }
        /// <summary>
        /// The same type keeps the existing item and only counts it up if it is countable. A
        /// different type destroys the old item at once, skipping the disappearing animation. Its
        /// pose objects are destroyed separately because State.Initialize reparented them away from
        /// the item.
        /// </summary>
        public void HandlePickup(Type type)
        {
            if (Item != null)
            {
                if (type == Item.type)
                {
                    if (Item is ICountable) (Item as ICountable).IncreaseCount();
                    return;
                }
                else
                {
                    Destroy(Item.activeState.obj);
                    Destroy(Item.passiveState.obj);
                    Destroy(Item.gameObject);
                }
            }

            // First throws if no prefab in the set has this type. A prefab without an Accessory
            // component makes GetComponent return null and the lambda throw.
            GameObject itemPrefab = Level.Instance.graphicsSet.accessories.First(a => a.GetComponent<Accessory>().type == type);
            Item = Instantiate(itemPrefab, character.transform.position, Quaternion.identity).GetComponent<Accessory>();
            Item.transform.SetParent(character.transform);
            Item.Initialize(owner);
        }
        public bool ItemIs (Type type) { return Item != null && type == Item.type; }
        /// <summary>
        /// Starts the disappearing fade, which ends by destroying the item. Unity's overloaded null
        /// check then makes Item compare equal to null, so ItemIs and Toggle treat the carrier as
        /// empty.
        /// </summary>
        public void Deactivate()
        {
            if (Item != null) Item.Deactivate();
        }
        public void Toggle(bool enable)
        {
            if (Item != null)
            {
                // Shows the current pose or hides both poses without touching the phase.
                Item.activeState.obj.SetActive(enable && Item.CurrentState == Item.activeState);
                Item.passiveState.obj.SetActive(enable && Item.CurrentState == Item.passiveState);
            }
        }
    }
    /// <summary>
    /// One pose of the accessory. phase is the Phase the state machine jumps to when the owner
    /// starts off the ground and Appearing is skipped.
    /// </summary>
    [System.Serializable]
    public class State
    {
        internal Phase phase;
        [Tooltip("Offsets initial local position of the accessory, (Y is location along the holder bone)")] 
        public Vector3 position;
        public Material lerpMaterial;
        internal Material mainMaterial;
        internal GameObject obj;
        internal MeshRenderer renderer;
        /// <summary>
        /// Offsets the world position by position and mirrors its X when the player faces left. The
        /// mirror uses Player.instance, not the owner. Example: position (0.2, 0.5, 0) facing left
        /// moves by (-0.2, 0.5, 0) and negates localScale.x.
        /// </summary>
        public void Initialize(GameObject go, Transform parent)
        {
            this.obj = go;
            obj.transform.SetParent(parent);

            var multiplier = Player.instance.ToLeft ? -1f : 1f;
            obj.transform.position = obj.transform.position +
                new Vector3(position.x * multiplier, position.y, position.z);
            float scaleX = obj.transform.localScale.x * multiplier;
            obj.transform.localScale = new Vector3(scaleX, obj.transform.localScale.y, obj.transform.localScale.z);

            this.renderer = obj.GetComponent<MeshRenderer>();
            // Reading renderer.material gives this renderer its own material instance. It is kept
            // so the fades can restore it after swapping in lerpMaterial.
            this.mainMaterial = renderer.material;
        }

    }
    /// <summary>
    /// Gives per-type parent transforms. If no entry matches, FirstOrDefault returns a default
    /// struct with null parents, and SetParent(null) puts the poses at the scene root.
    /// </summary>
    [System.Serializable]
    public struct Settings
    {
        public Type type;
        public Transform activeParent;
        public Transform passiveParent;
    }
    public enum Phase { None, Appearing, Active, Passive, Disappearing }
    public enum Type { Shield, Hammer, Rope }
    #endregion

    public Type type;
    private IOwner owner;

    public State activeState; public State passiveState;

    #region EFFECTS
    [Header("Effects")]
    public GameObject appearEffect;
    public GameObject disappearEffect;
    #endregion

    internal Vector3 defaultActivePosition;

    #region BASICS
    /// <summary>
    /// Expects exactly this child order: child 0 is the active pose, child 1 the passive pose.
    /// </summary>
    public void Initialize(IOwner owner)
    {
        this.owner = owner;

        Settings setting = owner.CarryingSettings.FirstOrDefault(s => s.type == type);

        //Instantiate Appearing effect.
        if (appearEffect != null)
            Destroy(Instantiate(appearEffect, transform.position, Quaternion.identity), 1f);

        // Get states and initialize

        GameObject activeStateObj = transform.GetChild(0).gameObject;
        GameObject passiveStateObj = transform.GetChild(1).gameObject;

        activeState.Initialize(activeStateObj, setting.activeParent);
        activeState.phase = Phase.Active;

        passiveState.Initialize(passiveStateObj, setting.passiveParent);
        passiveState.phase = Phase.Passive;

        defaultActivePosition = activeState.obj.transform.localPosition;

        // Picks the pose before the state machine starts, so the Appearing fade acts on the pose
        // that will stay shown.
        CurrentState = owner.ShouldActivelyCarry ? activeState : passiveState;

        SetupStateMachine();
    }

    public void Deactivate() { sm.CurrentState = Phase.Disappearing; }
    #endregion

    #region Switching between state (refreshing states)

    State _currentState;
    /// <summary>
    /// Switching hides the previous pose object and shows the new one. Assigning the current value
    /// does nothing.
    /// </summary>
    State CurrentState
    {
        get { return _currentState; }
        set
        {
            if (_currentState != value)
            {
                if (_currentState != null)
                    _currentState.obj.SetActive(false);

                _currentState = value;

                _currentState.obj.SetActive(true);
            }
        }
    }

    #endregion

    #region STATE MACHINE
    /// <summary>
    /// The appear fade runs 0→1 at 2 per second, about 0.5 s. The disappear fade runs at 2.5× that,
    /// 5 per second, about 0.2 s.
    /// </summary>
    float lerpSpeed = 2f;
    StateMachine<Phase> sm = new StateMachine<Phase>();

    private void Update()
    {
        sm.Update();
    }
    void SetupStateMachine()
    {
        #region Active
        sm.AddState(
           Phase.Active,
           onEnter: () => { CurrentState = activeState; },
           onUpdate: () =>
           {
               if (!owner.ShouldActivelyCarry) sm.CurrentState = Phase.Passive;
           }
           );
        #endregion
        #region Passive
        sm.AddState(
           Phase.Passive,
           onEnter: () => { CurrentState = passiveState; },
           onUpdate: () =>
           {
               if (owner.ShouldActivelyCarry) sm.CurrentState = Phase.Active;
           }
           );
        #endregion
        #region Appearing
        sm.AddState(
           Phase.Appearing,
           onEnter: () =>
           {
               CurrentState.renderer.material = CurrentState.lerpMaterial;
               CurrentState.renderer.material.SetFloat("_LerpAmount", 0f);
           },
           onUpdate: () =>
           {
               float value = CurrentState.renderer.material.GetFloat("_LerpAmount");
               // The last step can overshoot. For example 0.98 + 0.033·2 = 1.046 is stored, and
               // the next frame takes the else branch.
               if (value < 1)
               {
                   value += Time.deltaTime * lerpSpeed;
                   CurrentState.renderer.material.SetFloat("_LerpAmount", value);
               }
               else { sm.CurrentState = owner.ShouldActivelyCarry ? Phase.Active : Phase.Passive; }
           },
           onExit: () => { CurrentState.renderer.material = CurrentState.mainMaterial; }
           );
        #endregion
        #region Disappearing
        sm.AddState(
           Phase.Disappearing,
           onEnter: () =>
           {
               CurrentState.renderer.material = CurrentState.lerpMaterial;
               CurrentState.renderer.material.SetFloat("_LerpAmount", 1f);

               Destroy(Instantiate(disappearEffect, CurrentState.obj.transform.position, Quaternion.identity), 1f);
           },
           onUpdate: () =>
           {
               float value = CurrentState.renderer.material.GetFloat("_LerpAmount");
               if (value > 0)
               {
                   // The shrink below runs on every frame of this phase, so after 10 frames the
                   // pose is 0.75^10 ≈ 0.056 of its size.
                   value -= Time.deltaTime * lerpSpeed * 2.5f;
                   CurrentState.renderer.material.SetFloat("_LerpAmount", value);
               }
               else
               {
                   // Leaving this phase runs onExit, which destroys both pose objects and the
                   // accessory's own GameObject.
                   sm.CurrentState = Phase.None;
               }
               var scale = CurrentState.obj.transform.localScale;
               scale *= 0.75f;
               CurrentState.obj.transform.localScale = scale;
           },
           onExit: () =>
           {
               Destroy(activeState.obj);
               Destroy(passiveState.obj);
               Destroy(gameObject);
           }
        );
        #endregion
        // None has no callbacks and is the terminal phase after disappearing.
        sm.AddState(Phase.None);

        // Casts the owner to Character. A grounded owner fades in through Appearing, while an
        // airborne one goes straight to the current pose's phase.
        sm.CurrentState = (owner as Character).IsGrounded ? Phase.Appearing : CurrentState.phase;
    }
    #endregion

}
