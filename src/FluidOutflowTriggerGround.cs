/*
 * Pressure trigger that drains the level's fluid for a fixed time and then floods it again. A
 * press is ignored while this trigger's drain is running or the fluid is already lowering.
 * Otherwise it starts a countdown timer and the activation animation on every trigger in the
 * scene, all using the pressed trigger's duration, then runs a coroutine. The coroutine drains,
 * waits, floods, and removes all timers.
 */
using System.Collections;
using UnityEngine;

public class FluidOutflowTriggerGround : ButtonGround
{
    float time;
    public GameObject timerPrefab;
    CircleProgressBar timer;
    public override GroundType Type
    {
        get { return GroundType.FluidOutflowTrigger; }
    }

    public override void Initialize(Coordinates c, Model.Ground myModel)
    {
        base.Initialize(c, myModel);
        time = (myModel as Model.FluidOutflowTriggerGround).time;
    }

    bool _acting;

    public override void OnPress()
    {
        if (_acting || FluidInflow.instance.IsLowering)
            return;

        // Every trigger in the scene shows the same countdown, so all of them display this
        // trigger's time rather than their own.
        FluidOutflowTriggerGround[] others = FindObjectsOfType<FluidOutflowTriggerGround>();
        for (int i = 0; i < others.Length; i++)
        {
            others[i].CreateTimer(time);
            others[i].SetActivationAnimation(time);
        }

        GameAudio.Instance.PlayTrapDisableSound();
        StartCoroutine(DrainFluid());
    }

    IEnumerator DrainFluid()
    {
        // Set before draining so repeated presses during the wait are rejected by OnPress.
        _acting = true;
        FluidInflow.instance.Drain();

        yield return new WaitForSeconds(time);
        FluidInflow.instance.Flood();

        FluidOutflowTriggerGround[] others = FindObjectsOfType<FluidOutflowTriggerGround>();
        for (int i = 0; i < others.Length; i++)
        {
            others[i].DestroyTimer();
        }
        _acting = false;
    }

    /// <summary>
    /// Only spawns a timer when a prefab is assigned. The local position is set while the timer has
    /// no parent, so it equals the attachment's world position. SetParent keeps that world
    /// position, which leaves the timer on the attachment point.
    /// </summary>
    internal void CreateTimer(float maxTime)
    {
        if (timerPrefab != null)
        {
            var attachmentPoint = anim.transform.GetChild(0).Find("timer");

            timer = Instantiate(timerPrefab, anim.transform.position, Quaternion.identity).GetComponent<CircleProgressBar>();
            timer.transform.localScale = Vector3.one * 0.06f;
            timer.transform.localPosition = attachmentPoint.position;
            timer.maxTime = maxTime;
            timer.shouldTick = true;

            timer.transform.SetParent(attachmentPoint);
        }
    }

    internal void DestroyTimer()
    {
        if (timer != null)
            Destroy(timer.gameObject);
    }

    /// <summary>
    /// The playback speed is 1 / activationTime, so a 4-second activation plays the animator at
    /// 0.25.
    /// </summary>
    internal void SetActivationAnimation(float activationTime)
    {
        anim.SetTrigger("pressed");
        myGraphics.GetComponentInChildren<Animator>().SetFloat(Strings.AnimatorParameters.Speed, 1 / activationTime);
    }

    internal override void SpecialImageSet(SpecialGroundGraphics specialGround)
    {
        myGraphics = specialGround;
        if (!LevelCreator.isCreating)
        {
            myGraphics.GetComponentInChildren<Animator>().SetFloat(Strings.AnimatorParameters.Speed, 1 / time);
            Transform attachments = myGraphics.transform.GetChild(0);
            SpriteRenderer trap = attachments.Find("trap2").GetComponent<SpriteRenderer>();
            SpriteRenderer glow = attachments.Find("glow").GetComponent<SpriteRenderer>();
            SpriteRenderer activator = trap.transform.Find("Button").GetComponent<SpriteRenderer>();

            // The array order sets the sorting order: SetLayerOrders gives trap the base order,
            // activator base + 1 and glow base + 2.
            renderers = new SpriteRenderer[] { trap, activator, glow };
            SetLayerOrders(Location);
        }
    }
}
