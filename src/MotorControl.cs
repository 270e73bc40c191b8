/*
 * Drives a two-wheeled bike rigidbody with Unity WheelColliders. Start builds one collider object
 * per wheel and tunes its suspension and friction. Each physics step then reads steering and
 * throttle from the keyboard, device tilt or on-screen buttons, depending on the saved Mode and
 * the platform. That input feeds automatic gear selection and a smoothed engine RPM taken from the
 * powered wheels times the gear ratio, and an efficiency table lookup turns that into the torque
 * fed back to the powered colliders. The same step moves the visual wheels, axles, handlebar,
 * lean, brake lights, skid particles and engine pitch, and shifts the centre of mass through
 * shiftCentre, while button handlers and ShiftUp/ShiftDown only set fields that the next step
 * reads.
 */
using UnityEngine;

public class MotorControl : MonoBehaviour
{
	/// <summary>
	/// Per-wheel state pairing the visible wheel and axle transforms with the generated collider;
	/// SetWheelParams fills it once and every physics step updates its rotation and the axle
	/// position.
	/// </summary>
	class WheelData
	{
		public Transform transform;
		public GameObject go;
		public WheelCollider col;
		public Transform axle;
		public Vector3 startPos;
		/// <summary>
		/// Visual spin angle in degrees, kept in [0, 360) by Mathf.Repeat each physics step.
		/// </summary>
		public float rotation;
		public float maxSteer;
		public bool motor;
		/// <summary>
		/// Axle's starting local y; while grounded the axle is clamped so it never rises above
		/// this.
		/// </summary>
		public float curY;
	};
	public bool showNormalGizmos;
	public GameObject checkForActive;
	public Transform wheelFront;
	public Transform wheelBack;
	public Transform axleFront;
	public Transform axlelBack;
	public Transform bikeSteer;

	public Light[] brakeLights;

	public AudioClip brakeSound;
	public GameObject brakeParticle;
	public ParticleSystem shiftParticle;
	public ParticleSystem shiftParticle2;
	public AudioSource switchGear;
	public AudioSource nitro;

	public float suspensionDistance = 0.2f;
	public float springs = 1000f;
	public float dampers = 2f;

	public bool AutomaticWheelRadius = true;
	public float wheelRadius = 0.25f;
	public float torque = 100f;
	public float shiftTorque = 100f; //when pressing and in shift mode
	[HideInInspector]
	public float curTorque = 100f; //when pressing and in shift mode
	public float brakeTorque = 2000f;
	public float wheelWeight = 3f;
	/// <summary>
	/// Only its y and z are read: they become the centre-of-mass offset while a power shift runs.
	/// </summary>
	public Vector3 shiftSpeed = new Vector3(0f, -0.25f, 0f);
	/// <summary>
	/// Rewritten throughout each physics step and assigned to rigidbody.centerOfMass at the start
	/// of the next one, so each change takes effect one step later.
	/// </summary>
	public Vector3 shiftCentre = new Vector3(0f, -0.25f, 0f);
	public float maxSteerAngle = 30f;
	public float maxTurn = 1f;
	[HideInInspector]
	public float motorRPM;
	public float shiftDownRPM = 1500f;
	public float shiftUpRPM = 2500f;
	public float idleRPM = 500f;

	public float stiffness= 0.1f;
	public float swyStiffness= 0.1f;


	/// <summary>
	/// Gear ratios indexed by currentGear; index 0 is negative and acts as reverse, so gear 0 makes
	/// the computed torque negative. ShiftUp stops at the last index and ShiftDown at 0.
	/// </summary>
	public float[] gears = new float[] { -10, 9, 6, 4.5f, 3f, 2.5f };
    public bool automatic = true;

    [HideInInspector]
    public int currentGear = 1;
    
    [HideInInspector]
    public float speed;
    [HideInInspector]
    public float steer2;
    [HideInInspector]
    public bool groundHit;
    
    /// <summary>
    /// Brake particle instances created lazily, one slot per wheel in the same order as wheels; the
    /// two-wheel loop fills only the first two slots.
    /// </summary>
    GameObject[] Particle = new GameObject[4];
    
    /// <summary>
    /// Throttle target: each step it moves 10% of the way toward 5500 * rightForw, and any braked
    /// wheel resets it to 0.
    /// </summary>
    float wantedRPM = 0;
    /// <summary>
    /// Visual spin angle saved from the last wheel processed while not braking; braked wheels are
    /// reset to it.
    /// </summary>
    float curRotation;
    /// <summary>
    /// Shared by both wheels; values above 3 switch on skid effects for the rear wheel.
    /// </summary>
    float skidFactor;
    
    [HideInInspector]
    public bool crash;
    /// <summary>
    /// A power shift can start only while this is true; it is set once powerShift exceeds 20 and
    /// cleared when the reserve empties.
    /// </summary>
    bool shiftCharged;
    [HideInInspector]
    public bool shiftController;
    
    float steerController;
    public float accelController;
    bool brakeController;
    /// <summary>
    /// Time.timeSinceLevelLoad before which further ShiftUp and ShiftDown calls are ignored.
    /// </summary>
    float shiftDelay;

    public GameObject BikeControlsBtns;
    /// <summary>
    /// Torque multiplier looked up by motorRPM / efficiencyTableStep; for example, motorRPM 1800
    /// gives index 7 and multiplier 1.
    /// </summary>
    float[] efficiencyTable = new float[] { 0.6f, 0.65f, 0.7f, 0.75f, 0.8f, 0.85f, 0.9f, 1f, 1f, 0.95f, 0.8f, 0.7f, 0.6f, 0.5f, 0.45f, 0.4f, 0.36f, 0.33f, 0.3f, 0.2f, 0.1f, 0.05f };
    float efficiencyTableStep = 250;
    /// <summary>
    /// Power shift reserve between 0 and 100; it drains by 0.3 and refills by 0.1 per wheel pass of
    /// the physics step.
    /// </summary>
    float powerShift = 100;
    [HideInInspector]
    public float steerVal;
    WheelData[] wheels;
    Vector3 steerRot;

    AudioSource audioSource;
    
    public JWheelDrive wheelDrive;
    public Texture2D shiftGUI;

    /// <summary>
    /// Start position for each map, read at index CurrentMap - 1 in ChangePlayerPosition.
    /// </summary>
    public Vector3[] PlayerPosition;
    public Vector3[] PlayerRotation;

    /// <summary>
    /// Builds a child GameObject holding the working WheelCollider, placed at the wheel's position
    /// with the body's rotation. To get an automatic radius, it briefly adds a WheelCollider to the
    /// wheel mesh, copies that radius and destroys the temporary collider. The curY argument is
    /// replaced by the axle's local y, the same value both callers pass. Throws when the wheel
    /// transform is null.
    /// </summary>
    WheelData SetWheelParams(Transform wheel, Transform axle, float maxSteer, bool motor, float curY)
    {
        if(wheel == null)
        {
            throw new System.Exception("wheel not connected to script!");
        }
        WheelData data = new WheelData();

        GameObject wheelOb = new GameObject("WheelCollider");
        wheelOb.transform.parent = transform;

        wheelOb.transform.position = wheel.position;
        wheelOb.transform.eulerAngles = transform.eulerAngles;

        curY = axle.localPosition.y;

        // The collider on the mesh exists only to read its radius; Destroy removes it at the end
        // of the frame, after the radius has been copied.
        wheel.transform.gameObject.AddComponent<WheelCollider>();
        WheelCollider col = wheelOb.AddComponent<WheelCollider>();

        col.transform.localScale = wheel.transform.localScale;
        col.radius = wheel.transform.GetComponent<WheelCollider>().radius;

        Destroy(wheel.transform.GetComponent<WheelCollider>()); 

        col.motorTorque = 0;

        data.transform = wheel;
        data.axle = axle;
        data.curY = curY;
        data.go = wheelOb;
        data.col = col;
        // Kept for the airborne case, where the axle drops to startPos.y - suspensionDistance.
        data.startPos = axle.transform.localPosition;
        data.maxSteer = maxSteer;
        data.motor = motor;

        return data;
    }

    /// <summary>
    /// Shows the on-screen controls only in Btn mode, then moves the bike to the current map's
    /// start pose.
    /// </summary>
    void Awake()
    {
        if (PlayerPrefs.GetString("Mode").Equals("Btn"))
            BikeControlsBtns.SetActive(true);

        ChangePlayerPosition();
    }

    /// <summary>
    /// CurrentMap is 1-based: map 1 reads element 0, so it must lie between 1 and the length of
    /// both PlayerPosition and PlayerRotation.
    /// </summary>
    void ChangePlayerPosition()
    {
        int currentMap = PlayerPrefs.GetInt("CurrentMap");
        gameObject.transform.localPosition = PlayerPosition[currentMap - 1];
        gameObject.transform.eulerAngles = PlayerRotation[currentMap - 1];
    }



    /// <summary>
    /// Creates both wheel colliders and applies the inspector suspension, mass and friction values
    /// to each; FixedUpdateBtns reads the wheels array this fills.
    /// </summary>
    void Start()
    {
        //Stuff wheel shit on
        wheels = new WheelData[2];

        // The handlebar's starting world angles; its x and z are reused every step so that only
        // the y turns.
        steerRot = bikeSteer.eulerAngles;

        // Motor flags: Front powers wheels[0], Back powers wheels[1], and All powers both.
        bool front = wheelDrive == JWheelDrive.Front || wheelDrive == JWheelDrive.All;
        bool back = wheelDrive == JWheelDrive.Back || wheelDrive == JWheelDrive.All;

        //args: wheel, axle, maxsteer, motor, curY
        wheels[0] = SetWheelParams(wheelFront, axleFront, maxSteerAngle, front, axleFront.localPosition.y);
        // The rear wheel gets maxSteer 0, so the steering maths later always leaves it straight.
        wheels[1] = SetWheelParams(wheelBack, axlelBack, 0, back, axlelBack.localPosition.y);

        foreach (WheelData data in wheels)
        {
            WheelCollider wheel = data.col;

            wheel.suspensionDistance = suspensionDistance;

            JointSpring suspension = wheel.suspensionSpring;
            suspension.spring = springs;
            suspension.damper = dampers;
            wheel.suspensionSpring = suspension;

            // With AutomaticWheelRadius set, the radius copied from the wheel mesh in
            // SetWheelParams is kept.
            if (!AutomaticWheelRadius)
            {
                wheel.radius = wheelRadius;
            }
            wheel.mass = wheelWeight;

            // Forward friction uses extremum slip 2 and asymptote slip 20, scaled by the inspector
            // stiffness.
            WheelFrictionCurve fCurve = wheel.forwardFriction;
            fCurve.asymptoteValue = 5000;
            fCurve.extremumSlip = 2;
            fCurve.asymptoteSlip = 20;
            fCurve.stiffness = stiffness;
            wheel.forwardFriction = fCurve;


            // Sideways friction keeps its extremum settings; only the asymptote values and
            // stiffness change.
            fCurve = wheel.sidewaysFriction;
            fCurve.asymptoteValue = 7500;
            fCurve.asymptoteSlip = 2;
            fCurve.stiffness = swyStiffness;
            wheel.sidewaysFriction = fCurve;


        }

        audioSource = GetComponent<AudioSource>();

        // Without an AudioSource, the physics step skips the engine pitch and volume update.
        if (audioSource == null)
        {
            Debug.Log("No audio source, add one to the motor with looping engine noise (but can be turned off");
        }
        
    }

    void Update()
    {
        // Converts rigidbody speed from metres per second to km/h; every speed threshold in the
        // physics step uses the value from the latest Update.
        speed = rigidbody.velocity.magnitude * 3.6f;
        // Page Up and Page Down shift by hand; when automatic is set, the automatic logic can
        // still shift as well.
        if (Input.GetKeyDown("page up"))
        {
            ShiftUp();
        }
        if  (Input.GetKeyDown("page down"))
        {
            ShiftDown();
        }
    }

    /// <summary>
    /// Ignores the call until shiftDelay has passed and stops at the last gear. An upshift blocks
    /// further shifts for 1 second while a downshift blocks them for 0.1 seconds, because both
    /// share shiftDelay. switchGear.audio plays the AudioSource on switchGear's object only when it
    /// is not already playing.
    /// </summary>
    public void ShiftUp()
    {
        float nowTime = Time.timeSinceLevelLoad;
        if (nowTime < shiftDelay)
        {
            return;
        }
        
        if (currentGear < gears.Length - 1)
        {
            if (!switchGear.isPlaying)
                switchGear.audio.Play();

            currentGear++;
            shiftDelay = nowTime + 1;
        }
    }

    /// <summary>
    /// Uses the same time gate as ShiftUp and stops at gear 0, the reverse ratio.
    /// </summary>
    public void ShiftDown()
    {
        float nowTime = Time.timeSinceLevelLoad;
        if(nowTime < shiftDelay)
        {
            return;
        }

        if (currentGear > 0)
        {
            if (!switchGear.isPlaying)
                switchGear.audio.Play();

            currentGear--;
            shiftDelay = nowTime + 0.1f;
        }
    }

    /// <summary>
    /// Arms a power shift. FixedUpdateBtns starts it once speed is above 5 km/h, the reserve is
    /// charged and steering is near centre, and clears this flag when the reserve runs out.
    /// </summary>
    public void SetShiftController()
    {
        shiftController = true;
    }

    /// <summary>
    /// The button handlers store values that FixedUpdateBtns reads only on Android in Btn mode;
    /// they persist until StopAll resets them.
    /// </summary>
    public void LeftPressed()
    {
        steerController = -1;
    }

    public void RightPressed()
    {
        steerController = 1;
    }

    public void RacePressed()
    {
        accelController = 1;
    }

    /// <summary>
    /// Sets throttle to -1, which the physics step treats as braking, or as driving backward once
    /// gear 0 is selected.
    /// </summary>
    public void BrakePressed()
    {
        brakeController = true;
        accelController = -1;
    }

    public void StopAll()
    {
        accelController = 0;
        steerController = 0;
        brakeController = false;
    }

    /// <summary>
    /// Each physics step runs the handler that reads input for both Btn and VR modes.
    /// </summary>
    void FixedUpdate()
    {
        FixedUpdateBtns();
    }

    /// <summary>
    /// One physics step. It reads input, updates the lights and steering visuals and picks a gear.
    /// It then loops over the wheels to gather powered-wheel rpm and apply braking, power shift and
    /// suspension visuals, and finally sets motor torque, steering angles and engine pitch. Input
    /// stays zero while inactive, crashed or while checkForActive is off, so the bike coasts
    /// against a brake torque of 200.
    /// </summary>
    void FixedUpdateBtns()
    {
        float delT = Time.fixedDeltaTime;
        // Applies the shiftCentre left by the previous step.
        rigidbody.centerOfMass = shiftCentre;
        float inp = 0;
        float rightForw = 0;
        bool handBrake = false;
        if (active && !crash)
        {
            if (checkForActive == null || checkForActive.active)
            {
                // The editor check comes first, so the keyboard is used in the editor whatever the
                // build target; in VR mode the throttle is held at 1.
                if (Application.isEditor)
                {
                    if (PlayerPrefs.GetString("Mode").Equals("Btn"))
                    {
                        inp = Input.GetAxis("Horizontal");
                        rightForw = Input.GetAxis("Vertical");
                        handBrake = Input.GetButton("Jump");
                    }
                    else if (PlayerPrefs.GetString("Mode").Equals("VR"))
                    {
                        inp = Input.GetAxis("Horizontal");
                        rightForw = 1f;
                        handBrake = Input.GetButton("Jump");
                    }
                }
                else if (Application.platform == RuntimePlatform.Android)
                {

                    if (PlayerPrefs.GetString("Mode").Equals("Btn"))
                    {
                        inp = steerController;
                        rightForw = accelController;
                    }
                    else if (PlayerPrefs.GetString("Mode").Equals("VR"))
                    {
                        // Tilt steering: the normalized x is scaled by 1.1 and clamped, so x 0.5
                        // gives 0.55 and anything from about 0.91 gives full lock.
                        inp = Mathf.Clamp(Input.acceleration.normalized.x * 1.1f, -1, 1);
                        steerVal = inp;

                        // Throttle is binary: a z at or below about -0.364 (scaled to -0.4) gives
                        // -1, and anything else gives full throttle 1.
                        float ms = Mathf.Clamp(Input.acceleration.z * 1.1f, -1, 1);
                        if (ms <= -0.4f)
                        {
                            rightForw = -1;
                        }
                        else
                        {
                            rightForw = 1;
                        }
                    }
                }
            }
        }

        //brake lights on when pressing S or back button
        foreach(Light light in brakeLights)
        {
            // Lights fade toward 8 when braking, reversing or almost stopped, and toward 0
            // otherwise, closing 10% of the gap each step.
            if (handBrake || rightForw < 0 || speed < 1)
            {
                //enable brakelight
                light.intensity = Mathf.Lerp(light.intensity, 8, 0.1f);
            }
            else
            {
                //turn off brakigh
                light.intensity = Mathf.Lerp(light.intensity, 0, 0.1f);
            }
        }



        // Inside FixedUpdate, Time.deltaTime equals the fixed step, so steer2 closes 10 *
        // fixedDeltaTime of the gap to inp * maxSteerAngle each step.
        steer2 = Mathf.LerpAngle(steer2, inp * maxSteerAngle, Time.deltaTime * 10);

        if(bikeSteer)
        {
            // The handlebar follows the front collider's steerAngle rather than inp, so it also
            // shows the speed-reduced angle.
            bikeSteer.localEulerAngles = new Vector3(steerRot.x, Mathf.LerpAngle(bikeSteer.localEulerAngles.y, wheels[0].col.steerAngle, 0.2f), steerRot.z);
             
        }


        Vector3 lrot = transform.eulerAngles;
        // The lean target scales with speed up to 100 km/h: steer2 30, maxTurn 1 and speed 50 give
        // a target z of -15 degrees.
        lrot.z = Mathf.LerpAngle(lrot.z, -steer2 * maxTurn * Mathf.Clamp(speed / 100, 0, 1), 0.1f);
        // While crashed, the body's rotation is left to physics.
        if (!crash)
        {
            transform.eulerAngles = lrot;
        }

        // Automatic shifting, where the first match wins. Braking at a standstill in gear 1 drops
        // into reverse, and throttle below 5 km/h in reverse returns to gear 1. Otherwise RPM
        // above shiftUpRPM or below shiftDownRPM moves one gear, never below gear 1. Every shift
        // still passes the shiftDelay gate.
        if (automatic && currentGear == 1 && rightForw < 0)
        {
            if (speed < 1)
            {
                ShiftDown();
            }
        }
        else if (automatic && currentGear == 0 && rightForw > 0)
        {
            if(speed < 5)
            {
                ShiftUp();
            }
        }
        else if ( automatic && motorRPM > shiftUpRPM && rightForw > 0 && !handBrake)
        {
            ShiftUp();   
        }
        else if (automatic && motorRPM < shiftDownRPM && currentGear > 1)
        {
            ShiftDown();
        }


        // In reverse, the centre of mass moves by -rightForw / 5 on z. Below -10 * gears[0] km/h
        // (100 with the default -10), the input sign flips: pushing forward then brakes and
        // pulling back drives.
        if (currentGear == 0)
        {
            shiftCentre.z = -rightForw / 5;
            if (speed < gears[0] * -10)
            {
                rightForw = -rightForw;
            }
        }
        else
        {
            // Higher forward gears shift the centre of mass less: gear 2 at full throttle gives
            // -(1/2)/3, about -0.167.
            shiftCentre.z = -(rightForw / currentGear) / 3;
        }
        // Exponential smoothing: starting from 0 with throttle held at 1, wantedRPM is 550 after
        // one step and 1045 after two.
        wantedRPM = 5500 * rightForw * 0.1f + wantedRPM * 0.9f;
        
        float rpm = 0;
        int nwheels = 0;

        // index follows the wheel order, so each wheel keeps its own Particle slot.
        int index = 0;
        foreach (WheelData data in wheels)
        {
            WheelCollider col = data.col;
            //if this is a powered wheel then add its rpm to out rpm
            if (data.motor)
            {
                // With the handbrake held in gear 1, a powered wheel adds an idle rev instead of
                // the collider's rpm, and while revving, PingPong wobbles the centre of mass
                // between -0.25 and 0.25 on z.
                if (handBrake && currentGear == 1)
                {
                    rpm += rightForw * idleRPM;
                    if (rpm > 1)
                    {
                        shiftCentre.z = Mathf.PingPong(Time.time * (rightForw * 5), 0.5f) - 0.25f;
                    }
                    else
                    {
                        shiftCentre.z = 0f;
                    }
                }
                else
                {
                    rpm += col.rpm;
                }

                //count number of powered wheels so we can calculate the average
                nwheels++;
            }

            // Negative throttle brakes every wheel, but the handbrake alone brakes only the rear
            // wheel. A braked wheel zeroes wantedRPM, so the torque loop below cuts power on any
            // powered wheel that is still turning.
            if (handBrake || rightForw < 0)
            {
                if (rightForw < 0 || (handBrake && data == wheels[1]))
                {
                    if (handBrake && rightForw > 0)
                    {
                        skidFactor = Mathf.Lerp(skidFactor, 10, rightForw * Time.deltaTime);
                    }
                    else
                    {
                        skidFactor = Mathf.Lerp(skidFactor, 5, 0.2f * Time.deltaTime);
                    }
                    wantedRPM = 0;
                    col.brakeTorque = brakeTorque;
                    // Resets the visual spin to curRotation before the rpm step below adds to it.
                    data.rotation = curRotation;
                }
            }
            else
            {
                // Coasting with no throttle applies a light brake of 200; with throttle the brake
                // is only 1.
                col.brakeTorque = rightForw == 0 ? 200 : 1;
                // skidFactor drifts towards 1 above 20 km/h, 3 between 1 and 20,
                // and 0 when stopped. Above 3 it enables skid effects.
                if (speed > 1)
                {
                    if (speed > 20)
                    {
                        skidFactor = Mathf.Lerp(skidFactor, 1, 0.01f);
                    }
                    else
                    {
                        skidFactor = Mathf.Lerp(skidFactor, 3, 0.01f);
                    }
                }
                else
                {
                    skidFactor = Mathf.Lerp(skidFactor, 0, 0.01f);
                }
                curRotation = data.rotation;
            }

           
            // The power shift runs inside the wheel loop, so with two wheels the reserve drains
            // 0.6 per step, about 167 steps from full. It needs steering within ±0.18. When the
            // reserve reaches 0, torque falls back to the normal value and the next step clears
            // both flags, so SetShiftController must be called again.
            if (shiftController && speed > 5 && shiftCharged && inp <= 0.18f && inp >= -0.18f)
            {
                if (powerShift == 0)
                {
                    shiftCharged = false;
                    shiftController = false;
                }
                powerShift = Mathf.MoveTowards(powerShift, 0, 0.3f);
                nitro.volume = Mathf.Lerp(nitro.volume, 1, 0.01f);

                if (!nitro.isPlaying)
                    nitro.audio.Play();

                curTorque = powerShift > 0 ? shiftTorque : torque;
                shiftCentre.y = shiftSpeed.y;
                shiftCentre.z = shiftSpeed.z;
                shiftParticle.emissionRate = Mathf.Lerp(shiftParticle.emissionRate, powerShift > 0 ? 50 : 0, 0.4f);
                shiftParticle2.emissionRate = Mathf.Lerp(shiftParticle2.emissionRate, powerShift > 0 ? 50 : 0, 0.4f);
            }
            else
            {
                // Otherwise the reserve refills and counts as charged above 20; since it starts at
                // 100, the first pass through here charges it. The centre of mass drops to y -0.6.
                if (powerShift > 20)
                {
                    shiftCharged = true;
                }
                nitro.volume = Mathf.Lerp(nitro.volume, 0, 0.2f);
                powerShift = Mathf.MoveTowards(powerShift, 100, 0.1f);
                curTorque = torque;
                shiftCentre.y = -0.6f;
                shiftParticle.emissionRate = Mathf.Lerp(shiftParticle.emissionRate, 0, 0.4f);
                shiftParticle2.emissionRate = Mathf.Lerp(shiftParticle2.emissionRate, 0, 0.4f);
            }

            // rpm * 360 / 60 is degrees per second: 120 rpm over a 0.02 s step adds 14.4 degrees.
            data.rotation = Mathf.Repeat(data.rotation + delT * col.rpm * 360 / 60, 360);
            data.transform.localRotation = Quaternion.Euler(data.rotation, 0, 0);

            Vector3 lpos = data.axle.localPosition;
            WheelHit hit;

            // Only grounded wheels get skid particles and suspension travel; airborne wheels stop
            // emitting and hang at full extension.
            if (col.GetGroundHit(out hit))
            {
                if (brakeParticle)
                {
                    //create particle if we don't have one
                    if(Particle[index] == null)
                    {
                        // Each particle is parented to the bike and gets its own AudioSource
                        // playing brakeSound.
                        Particle[index] = Instantiate(brakeParticle, data.transform.position, Quaternion.identity) as GameObject;
                        Particle[index].name = "WheelParticle";
                        Particle[index].transform.parent = transform;

                        Particle[index].AddComponent<AudioSource>().clip = brakeSound;
                    }

                    ParticleEmitter em = Particle[index].GetComponent<ParticleEmitter>();

                    if (handBrake || skidFactor > 3 || rightForw < 0)
                    {
                        if (speed > 10 && currentGear > 0)
                        {
                            // Skids show only above 10 km/h in a forward gear: on both wheels when
                            // braking, and on the rear alone for handbrake or high skidFactor.
                            if (rightForw < 0 || (handBrake || skidFactor > 3) && data == wheels[1])
                            {
                                if (!Particle[index].audio.isPlaying)
                                    Particle[index].audio.Play();

                                em.emit = true;
                                // Skid volume rises with speed and reaches full at 25 km/h.
                                Particle[index].audio.volume = Mathf.Clamp(speed / 25, 0f, 1f);
                            }
                        }
                        else
                        {
                            // Below 10 km/h or in reverse, emission stops and the skid volume
                            // fades 10% of the way to 0 per step.
                            em.emit = false;
                            Particle[index].audio.volume = Mathf.Lerp(Particle[index].audio.volume, 0f, 0.1f);
                        }
                    }
                    else
                    {
                        em.emit = false;
                        Particle[index].audio.volume = Mathf.Lerp(Particle[index].audio.volume, 0f, 0.1f);
                    }
                }

                //shift wheel and spring up according to suspension travel
                lpos.y -= Vector3.Dot(data.transform.position - hit.point, Vector3.up / transform.lossyScale.x) - col.radius;

                //deal with working ou the wheels current pos, it cna go through the rev floor at times
                lpos.y = Mathf.Clamp(lpos.y, -10, data.curY);

                //we are grounded, if we are getting ouselves off the ground then we should give ourselves a bit 
                //of extra momentum and stability so we maintain control.
                if (!crash)
                {
                    // A crashed bike gets no angular drag, even on the ground.
                    rigidbody.angularDrag = 10;
                }
                else
                {
                    rigidbody.angularDrag = 0;
                }
                // groundHit is overwritten for each wheel, so after the loop it reflects the rear
                // wheel, the last one processed.
                groundHit = true;
            }
            else
            {
                groundHit = false;
                //we are in the air, we should tuen off angular drag and also add some gravity - since the wheelcollider has no mass
                //it doesnt provide downforce of itself so we need to add extra on the air.
                rigidbody.angularDrag = 0;
                // This force is added once per airborne wheel, so 2000 points downward in total
                // when both wheels are off the ground.
                rigidbody.AddForce(0, -1000, 0);

                if (Particle[index] != null)
                {
                    ParticleEmitter em = Particle[index].GetComponent<ParticleEmitter>();
                    em.emit = false;
                }

                //start incrafting wheel pos
                //this was when the suspension is at its highest.
                lpos.y = data.startPos.y - suspensionDistance;
                
            }

            //next wheel
            index++;

            // Written after both branches: grounded wheels follow the contact point and airborne
            // ones sit at full extension.
            data.axle.localPosition = lpos;

        }

        //calculate final rpm and set wheels
        if (nwheels > 1)
        {
            // Averages over the powered wheels. With one powered wheel its rpm is used as is, and
            // with none, rpm stays 0 and motorRPM decays toward 0.
            rpm /= nwheels;
        }

        // Engine RPM moves 5% toward |wheel rpm × gear ratio| each step: a rear wheel at 400 rpm
        // in gear 1 (ratio 9) gives a target of 3600. The absolute value keeps reverse RPM
        // positive.
        motorRPM = 0.95f * motorRPM + 0.05f * Mathf.Abs(rpm * gears[currentGear]);

        // Above 5500, the RPM is snapped back to 5200.
        if (motorRPM > 5500)
        {
            motorRPM = 5200;
        }

        // A motorRPM of at most 5500 gives an index of at most 22, which the clamp turns into 21,
        // the last entry.
        int efficiencyIndex = (int)(motorRPM / efficiencyTableStep);


        if (efficiencyIndex >= efficiencyTable.Length)
        {
            efficiencyIndex = efficiencyTable.Length - 1;
        }
        if (efficiencyIndex < 0)
        {
            efficiencyIndex = 0;
        }

        // Torque before smoothing: the defaults give 100 × 9 × 1 = 900 in gear 1 at mid RPM, and a
        // negative value in reverse.
        float newTorque = curTorque * gears[currentGear] * efficiencyTable[efficiencyIndex];

        foreach (WheelData data in wheels)
        {
            WheelCollider col = data.col;
            if (data.motor)
            {

                // Power is cut when a powered wheel spins faster than wantedRPM in magnitude.
                // Otherwise torque moves 10% toward newTorque, and a held handbrake freezes it at
                // its last value.
                if (Mathf.Abs(col.rpm) > Mathf.Abs(wantedRPM))
                {
                    col.motorTorque = 0;
                }
                else
                {
                    float lastTorque = col.motorTorque;
                    if (!handBrake)
                    {
                        col.motorTorque = lastTorque * 0.9f + newTorque * 0.1f;
                    }
                }
            }

            if (handBrake)
            {
                // The handbrake allows full lock, eased in by 10% per step.
                col.steerAngle = Mathf.Lerp(col.steerAngle, inp * data.maxSteer, 0.1f);
            }
            else
            {
                // Normal steering shrinks with speed: sp is speed / scale / maxSteerAngle, clamped
                // to [1, maxSteerAngle]. At 90 km/h with scale 1 and maxSteerAngle 30, sp is 3 and
                // the front wheel turns at most 10 degrees; below 30 km/h, full lock is available.
                float sp = Mathf.Clamp(speed / transform.lossyScale.x / maxSteerAngle, 1, maxSteerAngle);
                col.steerAngle = inp * (data.maxSteer / sp);
            }
            
        }

        if (audioSource != null)
        {
            // Pitch rises linearly from 1 at idleRPM: with the defaults, 1500 RPM gives 1 + 1000 /
            // 2000 = 1.5, and below idle it stays at 1.
            float pitch = Mathf.Clamp(1.0f + (motorRPM - idleRPM) / (shiftUpRPM - idleRPM), 1.0f, 10.0f);

            audioSource.pitch = pitch;
            audioSource.volume = Mathf.MoveTowards(audioSource.volume, 1, 0.02f);
        }
        
        // A crash resets the centre of mass to the body origin for the next step.
        if (crash)
        {
            shiftCentre = Vector3.zero;
        }
    }

    /// <summary>
    /// Runs the same step as FixedUpdateBtns, but its input ignores the saved Mode. The editor
    /// steers with the Horizontal axis at constant throttle, Android uses device tilt, and button
    /// values are never read.
    /// </summary>
    void FixedUpdateVR()
    {
        float delT = Time.fixedDeltaTime;
        rigidbody.centerOfMass = shiftCentre;
        float inp = 0;
        float rightForw = 0;
        bool handBrake = false;
        if (active && !crash)
        {
            if (checkForActive == null || checkForActive.active)
            {
                if (Application.isEditor)
                {
                    // Throttle is always full in the editor; only the Jump button brakes.
                    inp = Input.GetAxis("Horizontal");
                    rightForw = 1f;
                    handBrake = Input.GetButton("Jump");
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    inp = Mathf.Clamp(Input.acceleration.normalized.x * 1.1f, -1, 1);
                    steerVal = inp;

                    // As in Btn mode's tilt branch, tilt gives only full throttle or full
                    // brake/reverse.
                    float ms = Mathf.Clamp(Input.acceleration.z * 1.1f, -1, 1);
                    if (ms <= -0.4f)
                    {
                        rightForw = -1;
                    }
                    else
                    {
                        rightForw = 1;
                    }
                }
            }
        }

        //brake lights on when pressing S or back button
        foreach (Light light in brakeLights)
        {
            if (handBrake || rightForw < 0 || speed < 1)
            {
                //enable brakelight
                light.intensity = Mathf.Lerp(light.intensity, 8, 0.1f);
            }
            else
            {
                //turn off brakigh
                light.intensity = Mathf.Lerp(light.intensity, 0, 0.1f);
            }
        }



        steer2 = Mathf.LerpAngle(steer2, inp * maxSteerAngle, Time.deltaTime * 10);

        if (bikeSteer)
        {
            bikeSteer.localEulerAngles = new Vector3(steerRot.x, Mathf.LerpAngle(bikeSteer.localEulerAngles.y, wheels[0].col.steerAngle, 0.2f), steerRot.z);

        }


        Vector3 lrot = transform.eulerAngles;
        lrot.z = Mathf.LerpAngle(lrot.z, -steer2 * maxTurn * Mathf.Clamp(speed / 100, 0, 1), 0.1f);
        if (!crash)
        {
            transform.eulerAngles = lrot;
        }

        if (automatic && currentGear == 1 && rightForw < 0)
        {
            if (speed < 1)
            {
                ShiftDown();
            }
        }
        else if (automatic && currentGear == 0 && rightForw > 0)
        {
            if (speed < 5)
            {
                ShiftUp();
            }
        }
        else if (automatic && motorRPM > shiftUpRPM && rightForw > 0 && !handBrake)
        {
            ShiftUp();
        }
        else if (automatic && motorRPM < shiftDownRPM && currentGear > 1)
        {
            ShiftDown();
        }


        if (currentGear == 0)
        {
            shiftCentre.z = -rightForw / 5;
            // Input flips below the same reverse speed threshold as in FixedUpdateBtns.
            if (speed < gears[0] * -10)
            {
                rightForw = -rightForw;
            }
        }
        else
        {
            shiftCentre.z = -(rightForw / currentGear) / 3;
        }
        wantedRPM = 5500 * rightForw * 0.1f + wantedRPM * 0.9f;

        float rpm = 0;
        int nwheels = 0;

        int index = 0;
        foreach (WheelData data in wheels)
        {
            WheelCollider col = data.col;
            //if this is a powered wheel then add its rpm to out rpm
            if (data.motor)
            {
                if (handBrake && currentGear == 1)
                {
                    rpm += rightForw * idleRPM;
                    if (rpm > 1)
                    {
                        shiftCentre.z = Mathf.PingPong(Time.time * (rightForw * 5), 0.5f) - 0.25f;
                    }
                    else
                    {
                        shiftCentre.z = 0f;
                    }
                }
                else
                {
                    rpm += col.rpm;
                }

                //count number of powered wheels so we can calculate the average
                nwheels++;
            }

            if (handBrake || rightForw < 0)
            {
                if (rightForw < 0 || (handBrake && data == wheels[1]))
                {
                    if (handBrake && rightForw > 0)
                    {
                        skidFactor = Mathf.Lerp(skidFactor, 10, rightForw * Time.deltaTime);
                    }
                    else
                    {
                        skidFactor = Mathf.Lerp(skidFactor, 5, 0.2f * Time.deltaTime);
                    }
                    wantedRPM = 0;
                    col.brakeTorque = brakeTorque;
                    data.rotation = curRotation;
                }
            }
            else
            {
                col.brakeTorque = rightForw == 0 ? 200 : 1;
                if (speed > 1)
                {
                    if (speed > 20)
                    {
                        skidFactor = Mathf.Lerp(skidFactor, 1, 0.01f);
                    }
                    else
                    {
                        skidFactor = Mathf.Lerp(skidFactor, 3, 0.01f);
                    }
                }
                else
                {
                    skidFactor = Mathf.Lerp(skidFactor, 0, 0.01f);
                }
                curRotation = data.rotation;
            }


            if (shiftController && speed > 5 && shiftCharged && inp <= 0.18f && inp >= -0.18f)
            {
                if (powerShift == 0)
                {
                    shiftCharged = false;
                    shiftController = false;
                }
                powerShift = Mathf.MoveTowards(powerShift, 0, 0.3f);
                nitro.volume = Mathf.Lerp(nitro.volume, 1, 0.01f);

                if (!nitro.isPlaying)
                    nitro.audio.Play();

                curTorque = powerShift > 0 ? shiftTorque : torque;
                shiftCentre.y = shiftSpeed.y;
                shiftCentre.z = shiftSpeed.z;
                shiftParticle.emissionRate = Mathf.Lerp(shiftParticle.emissionRate, powerShift > 0 ? 50 : 0, 0.4f);
                shiftParticle2.emissionRate = Mathf.Lerp(shiftParticle2.emissionRate, powerShift > 0 ? 50 : 0, 0.4f);
            }
            else
            {
                if (powerShift > 20)
                {
                    shiftCharged = true;
                }
                nitro.volume = Mathf.Lerp(nitro.volume, 0, 0.2f);
                powerShift = Mathf.MoveTowards(powerShift, 100, 0.1f);
                curTorque = torque;
                shiftCentre.y = -0.6f;
                shiftParticle.emissionRate = Mathf.Lerp(shiftParticle.emissionRate, 0, 0.4f);
                shiftParticle2.emissionRate = Mathf.Lerp(shiftParticle2.emissionRate, 0, 0.4f);
            }

            data.rotation = Mathf.Repeat(data.rotation + delT * col.rpm * 360 / 60, 360);
            data.transform.localRotation = Quaternion.Euler(data.rotation, 0, 0);

            Vector3 lpos = data.axle.localPosition;
            WheelHit hit;

            if (col.GetGroundHit(out hit))
            {
                if (brakeParticle)
                {
                    //create particle if we don't have one
                    if (Particle[index] == null)
                    {
                        Particle[index] = Instantiate(brakeParticle, data.transform.position, Quaternion.identity) as GameObject;
                        Particle[index].name = "WheelParticle";
                        Particle[index].transform.parent = transform;

                        Particle[index].AddComponent<AudioSource>().clip = brakeSound;
                    }

                    ParticleEmitter em = Particle[index].GetComponent<ParticleEmitter>();

                    if (handBrake || skidFactor > 3 || rightForw < 0)
                    {
                        if (speed > 10 && currentGear > 0)
                        {
                            if (rightForw < 0 || (handBrake || skidFactor > 3) && data == wheels[1])
                            {
                                if (!Particle[index].audio.isPlaying)
                                    Particle[index].audio.Play();

                                em.emit = true;
                                Particle[index].audio.volume = Mathf.Clamp(speed / 25, 0f, 1f);
                            }
                        }
                        else
                        {
                            em.emit = false;
                            Particle[index].audio.volume = Mathf.Lerp(Particle[index].audio.volume, 0f, 0.1f);
                        }
                    }
                    else
                    {
                        em.emit = false;
                        Particle[index].audio.volume = Mathf.Lerp(Particle[index].audio.volume, 0f, 0.1f);
                    }
                }

                //shift wheel and spring up according to suspension travel
                lpos.y -= Vector3.Dot(data.transform.position - hit.point, Vector3.up / transform.lossyScale.x) - col.radius;

                //deal with working ou the wheels current pos, it cna go through the rev floor at times
                lpos.y = Mathf.Clamp(lpos.y, -10, data.curY);

                //we are grounded, if we are getting ouselves off the ground then we should give ourselves a bit 
                //of extra momentum and stability so we maintain control.
                if (!crash)
                {
                    rigidbody.angularDrag = 10;
                }
                else
                {
                    rigidbody.angularDrag = 0;
                }
                groundHit = true;
            }
            else
            {
                groundHit = false;
                //we are in the air, we should tuen off angular drag and also add some gravity - since the wheelcollider has no mass
                //it doesnt provide downforce of itself so we need to add extra on the air.
                rigidbody.angularDrag = 0;
                rigidbody.AddForce(0, -1000, 0);

                if (Particle[index] != null)
                {
                    ParticleEmitter em = Particle[index].GetComponent<ParticleEmitter>();
                    em.emit = false;
                }

                //start incrafting wheel pos
                //this was when the suspension is at its highest.
                lpos.y = data.startPos.y - suspensionDistance;

            }

            //next wheel
            index++;

            data.axle.localPosition = lpos;

        }

        //calculate final rpm and set wheels
        if (nwheels > 1)
        {
            rpm /= nwheels;
        }

        // Uses the same smoothing and 5200 snap as FixedUpdateBtns, so both input paths share one
        // efficiency curve.
        motorRPM = 0.95f * motorRPM + 0.05f * Mathf.Abs(rpm * gears[currentGear]);

        if (motorRPM > 5500)
        {
            motorRPM = 5200;
        }

        int efficiencyIndex = (int)(motorRPM / efficiencyTableStep);


        if (efficiencyIndex >= efficiencyTable.Length)
        {
            efficiencyIndex = efficiencyTable.Length - 1;
        }
        if (efficiencyIndex < 0)
        {
            efficiencyIndex = 0;
        }

        float newTorque = curTorque * gears[currentGear] * efficiencyTable[efficiencyIndex];

        foreach (WheelData data in wheels)
        {
            WheelCollider col = data.col;
            if (data.motor)
            {

                if (Mathf.Abs(col.rpm) > Mathf.Abs(wantedRPM))
                {
                    col.motorTorque = 0;
                }
                else
                {
                    float lastTorque = col.motorTorque;
                    if (!handBrake)
                    {
                        col.motorTorque = lastTorque * 0.9f + newTorque * 0.1f;
                    }
                }
            }

            if (handBrake)
            {
                col.steerAngle = Mathf.Lerp(col.steerAngle, inp * data.maxSteer, 0.1f);
            }
            else
            {
                // Same speed-scaled steering as the other step: below maxSteerAngle km/h at scale
                // 1, full lock remains available.
                float sp = Mathf.Clamp(speed / transform.lossyScale.x / maxSteerAngle, 1, maxSteerAngle);
                col.steerAngle = inp * (data.maxSteer / sp);
            }

        }

        if (audioSource != null)
        {
            float pitch = Mathf.Clamp(1.0f + (motorRPM - idleRPM) / (shiftUpRPM - idleRPM), 1.0f, 10.0f);

            audioSource.pitch = pitch;
            audioSource.volume = Mathf.MoveTowards(audioSource.volume, 1, 0.02f);
        }

        if (crash)
        {
            shiftCentre = Vector3.zero;
        }
    }

    /// <summary>
    /// In edit mode only, with showNormalGizmos on, draws a translucent red box in the bike's local
    /// space and a sphere at the centre-of-mass offset.
    /// </summary>
    void OnDrawGizmos()
    {
        if (!showNormalGizmos || Application.isPlaying)
        {
            return;
        }

        Matrix4x4 drawMatrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
        Gizmos.matrix = drawMatrix;

        Gizmos.color = new Color(1, 0, 0, 0.5f);
        Gizmos.DrawCube(Vector3.zero, new Vector3(0.5f, 1f, 2.5f));

        // The gizmo matrix already applies lossyScale, so the offset is divided by scale.x before
        // drawing.
        Gizmos.DrawSphere(shiftCentre / transform.lossyScale.x, 0.2f);
    }

    void OnGUI()
    {
    }
}
