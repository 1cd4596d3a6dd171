/*
 * Drives a three-part camera rig. This object eases toward the target, a child offsetter sits at a
 * smoothed local offset and turns toward the target, and the camera eases toward the offsetter
 * while staying above the ground. Triggers tagged "View" that carry a CameraFollowOverride swap in
 * their offsets until the rig leaves them. Update feeds the camera-to-player distance and the
 * settings into a depth-of-field override from the URP Volume on this object.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class CameraFollow : MonoBehaviour
{
    public float smoothSpeed = 0.125f;
    public float smoothOffsetSpeed = 0.125f;

    public Transform target;

    public Vector3 defaultOffset;
    public Vector3 defaultTargetOffset;
    public float defaultOffsetFactor = 1.0f;

    public GameObject offsetter;
    public GameObject cam;

    DepthOfField dofComponent;

    public CameraFollowOverride cameraOverride;

    public Vector3 offset;
    public float offsetFactor;
    public Vector3 targetOffset;

    void Awake()
    {
        Init();
    }

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Resets all offsets to their defaults and snaps the rig onto the target with no easing.
    /// dofComponent is assigned only if the profile contains a DepthOfField override.
    /// </summary>
    void Init()
    {
        offset = defaultOffset;
        targetOffset = defaultTargetOffset;
        offsetFactor = defaultOffsetFactor;

        transform.position = target.position;
        offsetter.transform.localPosition = offset;

        if (gameObject.GetComponent<UnityEngine.Rendering.Volume>().profile.TryGet(out DepthOfField dof))
        {
            dofComponent = dof;
        }
    }

    void FixedUpdate()
    {
        bool hasExplorationSkill = Game.Instance.state.skills.Contains(Game.SkillID.exploration);

        float explorationExpand = 1f;

        // The exploration skill widens the offset by 40 percent unless bird's eye view is disabled
        // in the game state.
        if (hasExplorationSkill && !Game.Instance.state.disableBirdsEye)
        {
            explorationExpand = 1.4f;
        }

        Vector3 cameraTarget = target.position;
        Vector3 offsetTarget = offset * offsetFactor * explorationExpand;

        // A fixed lerp factor per physics step closes a fixed fraction of the gap. With 0.125 the
        // rig covers an eighth of the remaining distance each FixedUpdate, so it eases in instead
        // of moving at constant speed.
        Vector3 pos = Vector3.Lerp(transform.position, cameraTarget, smoothSpeed);
        Vector3 offsetPos = Vector3.Lerp(offsetter.transform.localPosition, offsetTarget, smoothOffsetSpeed);

        Vector3 posClamped = pos;
        Vector3 targetPos = target.position + targetOffset;

        // The rig position and the look-at point are both clamped to the ground's camera bounds.
        // Near an edge, the camera stops and aims at the nearest in-bounds point instead of at the
        // target itself.
        if (Game.Instance.ground != null)
        {
            Bounds bounds = Game.Instance.ground.cameraBounds;

            posClamped.x = Mathf.Clamp(pos.x, bounds.min.x, bounds.max.x);
            posClamped.y = Mathf.Clamp(pos.y, bounds.min.y, bounds.max.y);
            posClamped.z = Mathf.Clamp(pos.z, bounds.min.z, bounds.max.z);

            targetPos.x = Mathf.Clamp(target.position.x, bounds.min.x, bounds.max.x);
            targetPos.y = Mathf.Clamp(target.position.y, bounds.min.y, bounds.max.y);
            targetPos.z = Mathf.Clamp(target.position.z, bounds.min.z, bounds.max.z);
        }

        Quaternion targetQuat = Quaternion.LookRotation(targetPos - cam.transform.position);
        Quaternion offsetterRotation = Quaternion.Lerp(offsetter.transform.rotation, targetQuat, smoothSpeed);

        // These are raw quaternion components: y and z are taken from the camera's current
        // rotation, while x and w come from the blend.
        offsetterRotation.y = cam.transform.rotation.y;
        offsetterRotation.z = cam.transform.rotation.z;

        transform.position = posClamped;
        offsetter.transform.localPosition = offsetPos;
        offsetter.transform.rotation = offsetterRotation;

        Vector3 camPos = offsetter.transform.position;
        float altitude = GetAltitude();

        // When the offsetter is lower than the ground-derived altitude, the camera's goal height
        // is raised to that altitude.
        if (offsetter.transform.position.y < altitude)
        {
            camPos.y = altitude;
        }

        cam.transform.position = Vector3.Lerp(cam.transform.position, camPos, smoothSpeed);
        cam.transform.rotation = offsetter.transform.rotation;
    }

    void Update()
    {
        Player player = Game.Instance.player;
        Vector3 playerPosition = player.transform.position;

        // The focus point is 0.6 units above the player's position.
        float distance = Vector3.Distance(cam.transform.position, playerPosition + player.transform.forward * 0f + Vector3.up * 0.6f);

        dofComponent.focusDistance.value = distance;
        // Focal length scales with render scale, for example 80 at scale 1 and 40 at scale 0.5.
        dofComponent.focalLength.value = 80 * Game.Instance.settings.renderScale;
        dofComponent.active = Game.Instance.settings.depthOfField;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("View"))
        {
            cameraOverride = collider.gameObject.GetComponent<CameraFollowOverride>();

            if (cameraOverride != null)
            {
                // A zero offset in the override keeps the current offset, but targetOffset and
                // offsetFactor are always taken from the override.
                if (cameraOverride.offset != Vector3.zero)
                {
                    offset = cameraOverride.offset;
                }

                targetOffset = cameraOverride.targetOffset;
                offsetFactor = cameraOverride.offsetFactor;
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.CompareTag("View"))
        {
            // Leaving any View trigger restores every default, even if the rig is still inside
            // another one.
            cameraOverride = null;
            offset = defaultOffset;
            offsetFactor = defaultOffsetFactor;
            targetOffset = defaultTargetOffset;
        }
    }

    /// <summary>
    /// Casts down from height 100 above the offsetter's x and z and returns a height 2 units above
    /// the hit. For example, a hit at distance 90 gives (90 - 100 - 2) * -1 = 12, which is ground
    /// at 10 plus 2. With no hit it returns 0.
    /// </summary>
    float GetAltitude()
    {
        float fixedAltitude = 100f;

        Vector3 pos = offsetter.transform.position;
        pos.y = fixedAltitude;

        if (Physics.Raycast(pos, -Vector3.up, out RaycastHit hit))
        {
            return (hit.distance - fixedAltitude - 2f) * -1;
        }
        else
        {
            return 0;
        }
    }
}
