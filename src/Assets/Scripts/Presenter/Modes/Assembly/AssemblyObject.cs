/*
 * The assemblyDetails setter sets the piece up: it finds the objects by ID, builds a ghost for
 * each one that has a PositionAndOrientation and a MeshFilter, and registers with
 * AssemblyModeController. AmIBeingPeeled records the piece's poses when one of its objects is
 * picked. Restore posts those poses back, so it has nothing to restore unless AmIBeingPeeled ran
 * first. StickAndDie pins each object where it is and then calls Die, which unregisters and
 * destroys the ghosts and this target.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The target of one assembly piece (an object and the objects linked to it): a ghost of each object at its home
/// pose, where the user must drop the piece. On the Resources prefab "AssemblyObjectTarget"; model: StickTargetController.
/// </summary>
public class AssemblyObject : MonoBehaviour {
    public Material ghostMaterial;
    public float outlineSize = 0.002f;
    public float outlineSizeIncrease = 0.002f;

    public List<GameObject> _myObjects = new List<GameObject>();

    private List<string> _myIds = new List<string>();
    private List<GameObject> _ghostObjects = new List<GameObject>();
    private List<MeshCollider> _colliders = new List<MeshCollider>();
    private List<Material> _materials = new List<Material>();
    /// <summary>
    /// Poses captured by the last AmIBeingPeeled call that returned true.
    /// </summary>
    private List<PositionAndOrientationData> _peelStartData = new List<PositionAndOrientationData>();

    public AssemblyModeData.AssemblyDetails assemblyDetails {
        set {
            _myIds = new List<string>(value.myIds);
            // Replaces _myObjects, but _ghostObjects, _colliders and _materials are appended to.
            _myObjects = PelteTo.SceneObjectController.use.GetGOsByID(_myIds);

            foreach (GameObject go in _myObjects) {
                GameObject ghost = MakeGhostObject(go);
                if (ghost != null) {
                    _ghostObjects.Add(ghost);
                }
            }

            // Registered only after the ghosts exist, so the target is complete when the
            // controller holds it.
            AssemblyModeController.use.RegisterAssemblyObject(this);
        }
    }

    public bool AmIBeingPeeled(List<GameObject> peeledObjects) {
        // One peeled object of this piece is enough; the poses of all its objects are then
        // recorded, skipping any without PositionAndOrientation.
        foreach (GameObject go in peeledObjects) {
            if (_myObjects.Contains(go)) {
                // remember where the piece was, to put it back if it is dropped off target
                _peelStartData.Clear();
                foreach (GameObject myGO in _myObjects) {
                    PelteTo.PositionAndOrientation pao = myGO.GetComponent<PelteTo.PositionAndOrientation>();
                    if (pao != null) {
                        _peelStartData.Add(pao.myData);
                    }
                }
                return true;
            }
        }
        return false;
    }

    public bool RaycastMe(Ray ray) {
        bool didHit = false;
        RaycastHit hit;
        // Every ghost is tested in turn, with no early exit, and each collider is switched off
        // again after its own test; a hit on any ghost within 100 units makes the result true.
        foreach (MeshCollider collider in _colliders) {
            // the ghosts' colliders stay off between raycasts so they don't catch clicks meant for the anatomy
            collider.enabled = true;
            if (collider.Raycast(ray, out hit, 100f)) {
                didHit = true;
            }
            collider.enabled = false;
        }
        return didHit;
    }

    public bool IsMyData(AssemblyModeData.AssemblyDetails details) {
        // Order does not matter: [B,A] matches [A,B].
        if (details.myIds.Count != _myIds.Count) {
            return false;
        }
        foreach (string id in details.myIds) {
            if (!_myIds.Contains(id)) {
                return false;
            }
        }
        return true;
    }

    public void StickAndDie() {
        foreach (GameObject go in _myObjects) {
            GameObject stickGO = new GameObject("StickFollowTransform");
            FollowTransform_Stick follow = stickGO.AddComponent<FollowTransform_Stick>();
            // Each follower starts at the object's current pose before it is stuck to the object.
            follow.InitializeAt(go.transform.position, go.transform.rotation);
            follow.Stick(go);
        }

        Die();
    }

    public void Restore() {
        foreach (PositionAndOrientationData poData in _peelStartData) {
            // Sends one SetPositionAndOrientation notification for each recorded pose.
            NotificationCenter.DefaultCenter().PostNotification(this, "SetPositionAndOrientation", poData);
        }
    }

    public void IncreaseOutlineSize() {
        // Grows cumulatively: with the defaults, 0.002 becomes 0.004, then 0.006.
        outlineSize += outlineSizeIncrease;
        foreach (Material mat in _materials) {
            mat.SetFloat("_Outline", outlineSize);
        }
    }

    public void Die() {
        // Unregisters first, then destroys the ghosts; Unity's Destroy takes effect at the end of
        // the frame.
        AssemblyModeController.use.RemoveAssemblyObject(this);

        foreach (GameObject ghost in _ghostObjects) {
            Destroy(ghost);
        }
        _ghostObjects.Clear();
        _colliders.Clear();

        Destroy(gameObject);
    }

    GameObject MakeGhostObject(GameObject go) {
        PelteTo.PositionAndOrientation pao = go.GetComponent<PelteTo.PositionAndOrientation>();
        MeshFilter goMesh = go.GetComponent<MeshFilter>();
        // Returns null when the object lacks a home pose or a mesh, so that object gets no target.
        if (pao == null || goMesh == null) {
            return null;
        }
        GameObject ghost = new GameObject();
        MeshFilter mf = ghost.AddComponent<MeshFilter>();
        // Shares the object's mesh instead of copying it.
        mf.sharedMesh = goMesh.sharedMesh;

        MeshRenderer mr = ghost.AddComponent<MeshRenderer>();
        if (ghostMaterial != null) {
            mr.sharedMaterial = ghostMaterial;
        }
        // the ghost's own copy, so each target's outline grows on its own
        Material myMaterial = mr.material;
        myMaterial.SetFloat("_Outline", outlineSize);
        _materials.Add(myMaterial);

        // Added after the MeshFilter has its mesh, which Unity uses for the collider's mesh.
        MeshCollider collider = ghost.AddComponent<MeshCollider>();
        collider.enabled = false;
        _colliders.Add(collider);

        // Same parent and scale, with the home local pose, put the ghost where the piece belongs
        // rather than where it is now.
        ghost.transform.parent = go.transform.parent;
        ghost.transform.localScale = go.transform.localScale;
        ghost.transform.localPosition = pao.homePosition;
        ghost.transform.localRotation = pao.homeRotation;
        ghost.name = go.name + "[TARGET]";

        // The same layer makes the ghost visible to the same cameras and layer masks as its
        // object.
        ghost.layer = go.layer;

        return ghost;
    }
}
