/*
 * Mud blocker that covers another GravityElement. On attach, the mud moves to the element, copies
 * its collider, scales its sprite to match and takes over its kinematic settings. It then disables
 * the element and its collider. Each frame the element is kept aligned under the mud.
 * DestroyBlocker restores the element and removes the mud once. GetMudData and SetMudData save and
 * restore the mud, and SetMudifiedObject must run after every blocker is loaded so the stored id
 * can be resolved.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Awake and Update also run in the editor, so attaching and alignment happen while a scene is
/// being edited.
/// </summary>
[ExecuteInEditMode]
public class GravityMud : GravityBlocker {

    [ShowOnlyInScene]
    public GravityElement mudifiedObject;
    /// <summary>
    /// -1 means no element. SetMudData fills it and SetMudifiedObject resolves it.
    /// </summary>
    int mudifiedObjectId = -1;

    void Awake() {
        InitializeGravityElement();

        // InitializeAttachedState disables the element, so an element that is already disabled is
        // not attached again and its kinematic state is not copied twice.
        if( mudifiedObject != null && mudifiedObject.enabled ) {
            SetAttachedObject(mudifiedObject);
        }
    }

    // Update is called once per frame
    void Update() {
        // Only used for editing in Scene
        if( mudifiedObject != null &&
            !Destroyed ) {
            Vector2 blockerPos = transform.localPosition;
            Vector3 mudifiedLocalPos = mudifiedObject.transform.localPosition;
            // Only x and y are copied, keeping the element's own z. For example, mud at (1,2,0)
            // and an element at (0,0,-1) give (1,2,-1).
            mudifiedLocalPos.x = blockerPos.x;
            mudifiedLocalPos.y = blockerPos.y;
            mudifiedObject.transform.localPosition = mudifiedLocalPos;
            mudifiedObject.transform.localRotation = transform.localRotation;
        }
    }

    public override void DestroyBlocker() {
        if( mudifiedObject != null ) {
            // The element must be restored before the reference is cleared on the next line.
            UnAttachObject();
        }

        mudifiedObject = null;

        // The Destroyed guard means a second call only runs the unattach step, which does nothing
        // once the reference is null.
        if( !Destroyed ) {
            GamePlayMetrics.Instance.LogBlockerDestroyed();

            transform.parent.SendMessage(REMOVE_BLOCKER, this);

            // Add score for mud
            GamePlayMetrics.Instance.AddExtraScore(GetScore(), transform.position);

            Destroyed = true;

            gameObject.SetActive(false);

            // If we destroy object just make sure none of references are left for garbage collector
            spriteRenderer = null;
            // DestroyImmediate removes the object at once instead of at the end of the frame.
            DestroyImmediate(gameObject);
        }
    }

    public void UnAttachObject() {
        if( mudifiedObject != null ) {
            // Reverses InitializeAttachedState, giving back the kinematic values the mud copied
            // from the element at attach time.
            mudifiedObject.collider2D.enabled = true;
            mudifiedObject.Kinematic = Kinematic;
            mudifiedObject.Body.isKinematic = Body.isKinematic;
            mudifiedObject.enabled = true;
        }
    }

    void CopyCollider() {

        // Only polygon and box colliders are copied, and any other type only logs an error.
        if( mudifiedObject.collider2D is PolygonCollider2D ) {
            PolygonCollider2D collider = GravityDataUtils.CopyComponent(mudifiedObject.collider2D as PolygonCollider2D, gameObject);
            collider.points = (mudifiedObject.collider2D as PolygonCollider2D).points;
        }
        else if( mudifiedObject.collider2D is BoxCollider2D ) {
            BoxCollider2D collider = GravityDataUtils.CopyComponent(mudifiedObject.collider2D as BoxCollider2D, gameObject);
            collider.size = (mudifiedObject.collider2D as BoxCollider2D).size;
            collider.center = (mudifiedObject.collider2D as BoxCollider2D).center;
        }
        else {
            Debug.LogError("Collider of object is not yet supported");
        }
    }

    public void SetAttachedObject(GravityElement attachedObject) {
        mudifiedObject = attachedObject;
        if( mudifiedObject != null ) {
            transform.position = attachedObject.transform.position;

            CopyCollider();
            FitScale();

            // Runs after the collider copy and scaling, which read the element before it is
            // disabled.
            InitializeAttachedState();
        }
    }

    void InitializeAttachedState() {
        // The mud keeps the element's flags so UnAttachObject can restore them.
        Kinematic = mudifiedObject.Kinematic;
        Body.isKinematic = mudifiedObject.Body.isKinematic;

        // While covered, the element is frozen and its collider is off, so only the copied
        // collider on the mud remains active.
        mudifiedObject.Kinematic = true;
        mudifiedObject.Body.isKinematic = true;

        mudifiedObject.enabled = false;
        mudifiedObject.collider2D.enabled = false;
    }

    void FitScale() {
        if( spriteRenderer == null ) {
            spriteRenderer = this.GetComponentInChildren<SpriteRenderer>();
        }

        Bounds scaleBounds = spriteRenderer.bounds;
        Bounds setBounds = mudifiedObject.GetSpriteBounds();

        Vector3 scaleBoundsSize = scaleBounds.size;
        Vector3 setBoundsSize = setBounds.size;

        // A mud sprite 2 units wide over an element 1 unit wide gives 0.5, so a local x scale of 1
        // becomes 0.5.
        float width = setBoundsSize.x / scaleBoundsSize.x;
        float height = setBoundsSize.y / scaleBoundsSize.y;

        Vector3 scale = spriteRenderer.transform.localScale;
        scale.x *= width;
        scale.y *= height;
        spriteRenderer.transform.localScale = scale;
    }

    public GravityCore.MudData GetMudData() {

        // kinematic is saved as true if either flag is set, and a missing element is saved as -1.
        return new GravityCore.MudData {
            instanceId = GetInstanceID(),
            type = (int)Type,
            prefabName = gameObject.name,
            startHitPoints = HitPoints,
            worldPosition = GravityDataUtils.Vector3ToFloat3(transform.position),
            worldRotation = GravityDataUtils.QuaternionToFloat4(transform.rotation),
            localScale = GravityDataUtils.Vector3ToFloat3(transform.localScale),
            kinematic = Body.isKinematic || Kinematic,
            tileName = tileName,
            mudifiedObject = mudifiedObject != null ? mudifiedObject.GetInstanceID() : -1
        };
    }

    public void SetMudData(GravityCore.MudData mudData) {
        name = mudData.prefabName;
        transform.position = GravityDataUtils.Float3ToVector3(mudData.worldPosition);
        transform.rotation = GravityDataUtils.Float4ToQuaternion(mudData.worldRotation);
        transform.localScale = GravityDataUtils.Float3ToVector3(mudData.localScale);

        // Other saved objects refer to this one by this id, and SetMudifiedObject and
        // SetTargetBlocker look it up through InstanceId.
        InstanceId = mudData.instanceId;

        Type = (BlockerType)mudData.type;
        Kinematic = mudData.kinematic;

        Body.isKinematic = mudData.kinematic;

        tileName = mudData.tileName;

        name = mudData.prefabName;

        // Only the id is stored here, and it is resolved later in SetMudifiedObject.
        mudifiedObjectId = mudData.mudifiedObject;
    }

    public void SetMudifiedObject(List<GravityBlocker> blockerList) {
        // The element must be a GravityBlocker in the list. If no id matches, the reference
        // becomes null and nothing is attached.
        mudifiedObject = blockerList.Find(b => { return b.InstanceId == mudifiedObjectId; });

        // SetAttachedObject overwrites the mud's Kinematic with the element's, so the loaded value
        // is saved and then put back on both flags.
        bool savedKinematic = Kinematic;
        SetAttachedObject(mudifiedObject);
        Kinematic = savedKinematic;
        Body.isKinematic = savedKinematic;
    }
}
