/*
 * Models a fluid column whose height is the body's y scale, with the top object moved to sit on
 * it. Every frame Update adds a rate whose sign comes from the regulation state: Rising is +1,
 * Lowering is -1 and None is 0. Flood and Drain only switch that state. SurfaceLevel adds the wave
 * height from the top's FluidInflowWaves, which Awake sets up and Update regenerates each frame.
 */
using UnityEngine;

public class FluidInflow : ActiveObject {
    public static FluidInflow instance;

    public enum RegulationState {
        None     = 0,
        Lowering = -1,
        Rising   = 1
    }

    public Transform body, cameraFollowers, stretchFollowers;
    public GameObject top;

    internal float speed = 1;
    private FluidInflowWaves waves;

    // Move State Functions
    private RegulationState _regulationState;

    void Awake(){
        // The first instance to wake keeps the static reference; later ones do not replace it.
        if(instance == null) {
            instance = this;
        }

        waves = top.GetComponent<FluidInflowWaves>();
        waves.Setup();
    }

    public override void Initialize(Model.Object myModel) {
        var fluidInflowModel = myModel as Model.FluidInflow;
        // A model speed of zero or below falls back to 1.
        speed = fluidInflowModel.speed > 0 ? fluidInflowModel.speed : 1;
        // Assigning Height also clamps it and repositions the top.
        Height = fluidInflowModel.location.ToPos().y;

        Vector3 pos = transform.position;
        pos.y -= 0.5f;
        transform.position = pos;
    }

    void Start() {
        // Start puts the object at x 3 and y -0.5, keeping z, and always begins in the Rising
        // state.
        transform.position = new Vector3(3, -0.5f, transform.position.z);
        _regulationState = RegulationState.Rising;
    }

    void Update() {
        Height += Rate;
        waves.Generate();
    }

    public bool IsRising {
        get {
            return _regulationState == RegulationState.Rising;
        }
    }

    public bool IsLowering {
        get {
            return _regulationState == RegulationState.Lowering;
        }
    }

    public void Flood() {
        _regulationState = RegulationState.Rising;
    }

    public void Drain() {
        _regulationState = RegulationState.Lowering;
    }

    float Rate {
        // The enum value multiplies the rate, so Lowering negates it and None gives zero. Example:
        // speed 2 gives 2 * 0.005 = 0.01 of height per second, split across frames by deltaTime.
        get { return speed * 0.005f * Time.deltaTime * (int)_regulationState; }
    }

    public float SurfaceLevel {
        get {
            return Height + waves.Height;
        }
    }

    /// <summary>
    /// The height is stored as the body's y scale rather than in a field.
    /// </summary>
    float Height {
        get {
            return body.localScale.y;
        }
        set {
            // The value is kept between 0 and the level's height; the top sits 0.5 below it.
            // Example: 12 with a level height of 10 gives 10, and the top goes to y 9.5.
            float clampedValue = Mathf.Clamp(value, 0, Level.Instance.Height);
            body.localScale = new Vector3(body.localScale.x, clampedValue, body.localScale.z);
            top.transform.position = new Vector3(top.transform.position.x, clampedValue - 0.5f, top.transform.position.z);
        }
    }
}
