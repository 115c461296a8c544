/*
 * Morphs between a list of meshes that share a vertex layout, shown on a separate "Morph Mesh"
 * object built in Awake. percent runs from 0 to 1 across all targets. Update re-blends only when
 * percent differs from the cached _percent. Setting morphIsEnabled true enables the component.
 * OnEnable then waits for every child renderer to be back at its home position, shows the morph
 * object and hides the children. Setting it false eases percent toward 0, restores each child's
 * recorded active state, hides the morph object and disables the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSAnimationManager_MeshMorph : MonoBehaviour
{
    // Public
    public List<Mesh> meshTargets;

    public Vector3 position;
    public Vector3 scale;
    public Vector3 rotation;

    public Material material;

    // Private / GamePlay
    private bool _morphIsEnabled;
    /// <summary>
    /// Last value applied to the mesh; Update compares percent against it to skip unchanged frames.
    /// </summary>
    private float _percent;
    /// <summary>
    /// Share of percent that spans one pair of neighbouring targets; with 3 targets it is 0.5.
    /// </summary>
    private float gap;

    // Private / Mesh Morphing
    private Mesh myMesh;
    private GameObject morphGO;

    // Dissection
    private List<DissectableChild> dissectObjects = new List<DissectableChild>();


    public float  percent{  get; set; }
    public bool morphIsEnabled
    {
        get
        {
            return this._morphIsEnabled;
        }
        set
        {
            this._morphIsEnabled = value;

            // Enabling the component runs OnEnable, which starts GetReadyForMorph.
            if ( this._morphIsEnabled )
            {
                this.enabled = true;
            }
            else
            {
                this.StartCoroutine(this.ShutDownMorph());
            }
        }
    }

    private void Awake()
    {
        int count = this.meshTargets[0].vertexCount;

        // At this point the child list is still empty and morphGO does not exist yet. With percent
        // at 0 the shutdown coroutine runs to its end at once and only disables the component,
        // which stays disabled until morphIsEnabled is set true.
        this.morphIsEnabled = false;

        // Make sure all the meshes have the same number of vertices
        foreach (Mesh m in this.meshTargets)
        {
            // A mismatch is only logged, and Awake goes on. MorphMesh indexes every target by the
            // morph mesh's vertex count.
            if (count != m.vertexCount)
                Debug.Log("Vertex count of the mesh targets does not match.");
        }

        // Reset our active percent
        this._percent = this.percent = 0.0f;
        this.gap = 1.0f / (this.meshTargets.Count - 1);

        // Find all our children renderers & collider
        Renderer[] children = this.gameObject.GetComponentsInChildren<Renderer>();

        foreach ( Renderer r in children )
        {
            // Every renderer below this object, at any depth, becomes a dissectable child.
            this.dissectObjects.Add( new DissectableChild( r.gameObject ) );
        }

        //
        // Setup some of our container variables
        //
        this.morphGO = new GameObject("Morph Mesh");
        this.morphGO.transform.position = this.position;
        this.morphGO.transform.localScale = this.scale;
        this.morphGO.transform.eulerAngles = this.rotation;
        // Kept hidden until GetReadyForMorph finds all children at home.
        this.morphGO.active = false;

        // Setup our container mesh
        this.myMesh = new Mesh();

        // Setup our mesh components
        MeshFilter mf = this.morphGO.AddComponent<MeshFilter>();
        mf.mesh = this.myMesh;
        // Starts as a copy of the first target, so percent 0 needs no blend.
        this.myMesh.vertices = this.meshTargets[0].vertices;
        this.myMesh.uv = this.meshTargets[0].uv;
        this.myMesh.triangles = this.meshTargets[0].triangles;
        this.myMesh.RecalculateNormals();

        MeshRenderer mr = this.morphGO.AddComponent<MeshRenderer>();
        mr.material = this.material;
    }
    private void OnEnable()
    {
        this.StartCoroutine( this.GetReadyForMorph() );
    }

    private IEnumerator GetReadyForMorph()
    {
        // Records each child's active state before the wait, so shutdown can restore exactly what
        // was visible.
        foreach ( DissectableChild child in this.dissectObjects )
        {
            child.RecordPosAndStick();
        }

        bool allAreReady = false;
        // Polls once per frame and always yields at least one frame, even when every child is
        // ready at once.
        while ( ! allAreReady )
        {
            allAreReady = true;
            foreach ( DissectableChild child in this.dissectObjects )
            {
                if ( ! child.readyForAnimation )
                {
                    allAreReady = false;
                    break;
                }
            }

            yield return null;
        }

        // The morph object appears in the same frame as the children are hidden.
        this.morphGO.active = true;
        foreach ( DissectableChild child in this.dissectObjects )
        {
            child.SetupForAnimation();
        }
    }
    private IEnumerator ShutDownMorph()
    {
        while ( this.percent >= 0.05 )
        {
            // Moves a deltaTime fraction of the remaining distance each frame; at 60 fps about
            // 1.7% of percent is removed per frame, so the decay slows as it nears 0. Update still
            // runs here, so the mesh follows it down.
            this.percent = Mathf.Lerp( this.percent, 0f, Time.deltaTime );
            yield return null;
        }

        // The loop stops below 0.05, so the value is snapped to exactly 0.
        this.percent = 0f;

        foreach ( DissectableChild child in this.dissectObjects )
        {
            child.SetupForDissect();
        }

        if ( this.morphGO )
        {
            this.morphGO.active = false;
        }

        this.enabled = false;
    }

    private void Update()
    {
        if (this._percent != this.percent)
        {
            // Make sure the current morph percentage doesnt exceed 0-1 percentage
            this.percent =  Mathf.Clamp(this.percent, 0f, 1f);

            // Store our morph percentage to be compared against
            this._percent = this.percent;

            // Find what two objects the current percentage is between
            float perc = this._percent / this.gap;
            // With 3 targets and percent 0.7, perc is 1.4, low is 1, hi is 2, and interp is (0.7 -
            // 0.5) / 0.5 = 0.4. At percent 1.0, low and hi are both 2 and interp is 0.
            int low = Mathf.FloorToInt(perc);
            int hi = Mathf.CeilToInt(perc);

            // Find the interpolation between the objects.
            float interp = (this._percent - low * gap) / gap;

            MorphMesh(this.meshTargets[low], this.meshTargets[hi], interp);
        }
    }

    /// <summary>
    /// The result depends on both meshes having at least as many vertices and UVs as the morph
    /// mesh.
    /// </summary>
    private void MorphMesh(Mesh lowerMesh, Mesh upperMesh, float interpPrecent)
    {
        // Really, this if guard is redundancy. lerp will still function just fine. Just avoiding additional allocations
        if ( interpPrecent == 0 )
        {
            // An exact target also takes that mesh's triangles; the blend path keeps the triangles
            // already on myMesh.
            this.myMesh.vertices = lowerMesh.vertices;
            this.myMesh.uv = lowerMesh.uv;
            this.myMesh.triangles = lowerMesh.triangles;

            this.myMesh.RecalculateNormals();
            return;
        }

        // Interpolate between this vert, and the next vert according to the percentage passed in
        int count = this.myMesh.vertexCount;

        Vector3[] currentVerts = this.myMesh.vertices;
        Vector3[] hiVerts = upperMesh.vertices;
        Vector3[] loVerts = lowerMesh.vertices;

        Vector2[] currentUVs = this.myMesh.uv;
        Vector2[] hiUVs = upperMesh.uv;
        Vector2[] loUVs = lowerMesh.uv;

        for (int i = 0; i < count; i++)
        {
            // Blends positions and UVs index by index, so matching vertex order between targets is
            // required.
            currentVerts[i] = Vector3.Lerp(loVerts[i], hiVerts[i], interpPrecent);
            currentUVs[i] = Vector2.Lerp(loUVs[i], hiUVs[i], interpPrecent);
        }

        // Reset our verts
        this.myMesh.vertices = currentVerts;
        this.myMesh.uv = currentUVs;

        // Update our renderers
        this.myMesh.RecalculateNormals();
    }

    ////////////////////////////////////////////////////////////////////////
    //                                Hider/Seeker Class                  //
    ////////////////////////////////////////////////////////////////////////
    public class DissectableChild
    {
        // Private 
        private GameObject _myGO;

        /// <summary>
        /// Looked up once, on the first RecordPosAndStick; null until then.
        /// </summary>
        private OriginalPosition _myOriginalPosition;
        private Vector3 _preAnimationPostition;
        private bool hasBeenMoved;
        /// <summary>
        /// Starts true, so SetupForDissect activates the object if no state was ever recorded.
        /// </summary>
        private bool objectWasActive = true;


        public DissectableChild(GameObject go)
        {
            this._myGO = go;
        }

        public bool readyForAnimation
        {
            get
            {
                if (this._myOriginalPosition == null)
                {
                    return false;
                }

                // If my GO doesn't exist in the view, then just return success!
                if (!this._myGO.active)
                {
                    return true;
                }

                if (Vector3.Distance(this._myOriginalPosition.homePosition, this._myGO.transform.position) < 0.1)
                {
                    return true;
                }

                return false;
            }
        }

        public void SetupForDissect()
        {
            this._myGO.active = this.objectWasActive;
        }
        public void SetupForAnimation()
        {
            // Hidden while the morph mesh stands in for it.
            this._myGO.active = false;
        }
        public void RecordPosAndStick()
        {
            this._preAnimationPostition = this._myGO.transform.position;

            if (this._myOriginalPosition == null)
                this._myOriginalPosition = this._myGO.GetComponent<OriginalPosition>();
            this.hasBeenMoved = false;

            this.objectWasActive = this._myGO.active;
        }
    }
}
