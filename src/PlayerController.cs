/*
 * Rigidbody first-person controller. Update reads keys and mouse input, turns the body left and
 * right and the camera up and down, and feeds the weapon's animator. FixedUpdate pushes horizontal
 * velocity toward the input and runs a downward box-cast spring that holds the body above the
 * ground and sets isGrounded. A jump coroutine turns the spring off and applies a force curve
 * instead. Both update loops do nothing while PauseGame.IsPaused is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [Header("Movement")]
    [SerializeField]
    private float moveSpeed = 5;

    [SerializeField]
    private float acceleration = 1;

    [SerializeField]
    private AnimationCurve jumpCurve;

    [Header("Rotation")]
    public static Vector2 mouseSensitivity = new Vector2(0.1f, 0.1f);

    [Header("Spring Settings")]
    [SerializeField]
    private LayerMask groundMask;

    [SerializeField]
    private Vector3 springSize = new Vector3(0.5f, 0.2f, 0.5f);

    [SerializeField]
    private float springOffset = 0.75f;

    [SerializeField]
    private float springMaxDistance = 0.5f;

    [SerializeField]
    private float springRestDistanceStanding = 0.25f;

    [SerializeField]
    private float springRestDistanceCrouching = 0.1f;

    [SerializeField]
    private float springStrength = 10;

    [SerializeField]
    private float springDampening = 10;

    [Header("Components")]
    [SerializeField]
    private Transform weaponParent;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private GameObject legs;

    private Rigidbody rb;
    private Camera cam;

    /// <summary>
    /// Cleared during a jump so the spring does not pull the body back down.
    /// </summary>
    private bool updateGroundSpring = true;

    private Vector3 movementInput;
    private Vector3 desiredVelocity;

    private bool isGrounded;
    private float springRestDistance;

    private Vector3 animationVelocity;

    private void Awake()
    {
        Application.targetFrameRate = 300;
        rb = GetComponent<Rigidbody>();
        cam = GetComponentInChildren<Camera>();

        springRestDistance = springRestDistanceStanding;
    }

    private void Update()
    {
        if (PauseGame.IsPaused)
        {
            return;
        }

        UpdateInput();
        UpdateRotation();
        UpdateAnimation();
    }

    private void FixedUpdate()
    {
        if (PauseGame.IsPaused)
        {
            return;
        }

        UpdateMovement();

        if(updateGroundSpring)
            UpdateGroundSpring();
    }

    private void UpdateInput()
    {
        movementInput = Vector2.zero;

        if (Input.GetKey(KeyCode.A))
        {
            movementInput.x -= 1;
        }

        if (Input.GetKey(KeyCode.D))
        {
            movementInput.x += 1;
        }

        if (Input.GetKey(KeyCode.W))
        {
            movementInput.z += 1;
        }

        if (Input.GetKey(KeyCode.S))
        {
            movementInput.z -= 1;
        }

        // isGrounded comes from the last spring cast and the jump clears it, so no second jump can
        // start until the spring finds ground again.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (isGrounded)
            {
                StartCoroutine(JumpCoroutine());
            }
        }

        // A shorter rest distance lets the body ride lower while crouching.
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.C))
        {
            springRestDistance = springRestDistanceCrouching;
            legs.SetActive(false);
        }
        else
        {
            springRestDistance = springRestDistanceStanding;
            legs.SetActive(true);
        }

        // Local input becomes a world direction and is normalized, so diagonal movement is not
        // faster: W with D gives length 1 times moveSpeed, which is 5 by default.
        desiredVelocity = transform.TransformVector(movementInput).normalized * moveSpeed;
    }

    IEnumerator JumpCoroutine()
    {
        isGrounded = false;
        updateGroundSpring = false;

        // The jump lasts until the time of the curve's last key, so the curve needs at least one
        // key.
        float maxTime = jumpCurve.keys[jumpCurve.keys.Length - 1].time;

        float t = 0;

        while(t < maxTime)
        {
            // One force is applied per physics step. For example, a 0.2 s curve with a 0.02 s
            // fixed step gives 10 pushes.
            rb.AddForce(Vector3.up * jumpCurve.Evaluate(t));

            t += Time.fixedDeltaTime;

            yield return new WaitForFixedUpdate();
        }

        updateGroundSpring = true;
    }

    private void UpdateAnimation()
    {
        if (animator == null)
        {
            return;
        }

        // Velocity is clamped to length 1 and put in local axes. The animation value eases toward
        // it by Time.deltaTime * 5 per frame, about 8% of the gap at 60 fps.
        animationVelocity = Vector3.Lerp(animationVelocity, transform.InverseTransformVector(Vector3.ClampMagnitude(rb.velocity, 1)), Time.deltaTime * 5);

        animator.SetFloat("MovementX", animationVelocity.x);
        animator.SetFloat("MovementY", animationVelocity.z);
        animator.SetFloat("MoveSpeed", Mathf.Max(0.1f, animationVelocity.magnitude));

    }

    private void UpdateMovement()
    {
        Vector3 currentVelocity = rb.velocity;
        // The force is proportional to the gap between desired and current velocity, with the
        // vertical part zeroed so gravity, spring and jump are left alone. Example: desired
        // (5,0,0) and current (3,-1,0) give (2,0,0) times acceleration.
        Vector3 changeInVelocity = desiredVelocity - currentVelocity;
        changeInVelocity.y = 0;

        rb.AddForce(changeInVelocity * acceleration);
    }

    private void UpdateGroundSpring()
    {
        // The box starts springOffset below the pivot and is cast down up to springMaxDistance,
        // against groundMask only.
        Vector3 springPosition = transform.position - (transform.up * springOffset);
        DebugExtension.DrawBoxCastBox(springPosition, (springSize * 0.5f), transform.rotation, -transform.up, springMaxDistance, Color.red);

        if (Physics.BoxCast(springPosition, (springSize * 0.5f), -transform.up, out RaycastHit hit, transform.rotation, springMaxDistance, groundMask))
        {
            DebugExtension.DrawBoxCastOnHit(springPosition, (springSize * 0.5f), transform.rotation, -transform.up, hit.distance, Color.green);

            // This is positive when the ground is nearer than the rest distance, which pushes the
            // body up, and negative otherwise, which pulls it down. Example: rest 0.25, hit 0.1
            // and strength 10 give 1.5 before damping.
            float compressionAmount = springRestDistance - hit.distance;

            // Opposes the body's speed along its up axis, which stops it from bouncing.
            float dampingAmount = Vector3.Dot(rb.velocity, transform.up) * springDampening;

            Vector3 totalForce = (transform.up * ((compressionAmount * springStrength) - dampingAmount));

            rb.AddForce(totalForce * Time.fixedDeltaTime);
            isGrounded = true;
        }
        else
        {
            isGrounded = false;
        }
    }

    private void UpdateRotation()
    {
        float yRotation = transform.localEulerAngles.y;
        yRotation += Input.GetAxis("Mouse X") * mouseSensitivity.x;
        transform.localEulerAngles = new Vector3(0, yRotation, 0);

        float xRotation = cam.transform.localEulerAngles.x;
        xRotation += -Input.GetAxis("Mouse Y") * mouseSensitivity.y;

        // Euler angles come back in the range 0 to 360, so pitch is held within 80 degrees of
        // level: 85 becomes 80, and 275 becomes 280.
        if (xRotation > 80 && xRotation < 180)
        {
            xRotation = 80;
        }

        if (xRotation < 280 && xRotation >= 180)
        {
            xRotation = 280;
        }

        cam.transform.localEulerAngles = new Vector3(xRotation, 0, 0);
    }

    public void EquipWeapon(Weapon weaponPrefab)
    {
        // The weapon sits at its parent's origin, and its Animator replaces the current one so
        // UpdateAnimation drives it.
        Weapon currentWeapon = Instantiate(weaponPrefab, weaponParent);
        currentWeapon.transform.localPosition = Vector3.zero;
        currentWeapon.transform.localRotation = Quaternion.identity;

        animator = currentWeapon.Animator;
    }
}
