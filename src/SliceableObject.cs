/*
 * A Unity component for one sliceable sprite piece, which manages its physics, cut sound, splash
 * particles, fading and wiggle effects. A pooled slice is reset by OnCreated, and
 * InitSliceableObject copies particle, scale, wiggle and sound settings from the object it was cut
 * from. OnSliced records the slice's polygon area and speed and whether it was airborne, then
 * plays the cut sound. Setting CanCollide tries to emit a splash from the particle pool, and
 * setting CanFade starts or stops the fade script. Most accessors find or add companion components
 * on first use, and use the SlicedSprite's rigidbody and collider when one exists.
 */
using UnityEngine;
using AdvancedInspector;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using System.Linq;

/// <summary>
/// Start and OnDestroy also run in the editor, so OnDestroy returns early when the game is not
/// playing.
/// </summary>
[ExecuteInEditMode()]
public class SliceableObject : MonoBehaviour , ISliceable
{
    #region const
    private const bool enableLog = true;
    #endregion

    #region variables
    #region SerializedFields
    /// <summary>
    /// The "[None]" value is a sentinel; OnSliced plays no sound while it is set.
    /// </summary>
    [DarkTonic.MasterAudio.SoundGroupAttribute]
    [SerializeField]
    private string cutSound = "[None]";

    [SerializeField]
    private CollisonForceDependentSFX collisionSoundScript;

    [SerializeField]
    private bool isBad;
    #endregion

    #region particleStuff
    /// <summary>
    /// Filled on first read of AttachedPool from CustomGameManager's slices pool unless assigned
    /// first.
    /// </summary>
    private Lean.LeanPool poolOfSlices;

    /// <summary>
    /// Gates both splash spawning and the wiggle reaction in OnCollided.
    /// </summary>
    private bool canCollide;

    /// <summary>
    /// Both flags are recomputed by CheckIfAirborne on every cut.
    /// </summary>
    private bool wasAirborne;
    private bool isOnTable;

    [SerializeField]
    private bool useSpriteColorForSplash;

    private bool canFade;
    private FadeAndDestroy fadeScript;
    [SerializeField]
    private SplashParticles particlesPrefab;

    [SerializeField]
    private Lean.LeanPool particlesPool;
    #endregion


    #region colliders
    #region public
    public List<string> log = new List<string>();
    #endregion
    #endregion

    #region private
    private SlicedSprite slicedSprite;
    private PolygonCollider2D polygon2D;
    private Bounds spriteBounds;

    /// <summary>
    /// Despite the name, OnSliced and OnCreated store the polygon area here; until then the
    /// BoundsSize getter fills it with the collider bounds diagonal. For a 2 by 1 box the area is 2
    /// and the diagonal is about 2.24.
    /// </summary>
    private float boundsSize;
    #endregion

    #region knownVelocity
    private float lastKnownVelocity;
    #endregion

    #region initialScale
    private Vector3 initScale;
    #endregion

    #region colliders
    /// <summary>
    /// Holds the last collider entered, so repeated enters from that same collider are ignored
    /// until a different one is hit.
    /// </summary>
    private Collider2D prevCollider;
    #endregion

    #region wiggle
    [SerializeField]
    private WiggleModule wiggleModule;

    #endregion


    /// <summary>
    /// Set when the pool spawns this object; OnDespawn compares against it.
    /// </summary>
    private float spawnTime;

    private bool missing;

    /// <summary>
    /// Delay passed to StartFade whenever CanFade is set to true.
    /// </summary>
    private float fadeDelay = 0.5f;

    #endregion

    #region properties
    public bool IsBad
    {
        get { return isBad; }
    }

    #region pool
    public Lean.LeanPool AttachedPool
    {
        get
        {
            if (poolOfSlices == null)
            {
                poolOfSlices = CustomGameManager.Instance.SlicesPool;
            }
            return poolOfSlices;
        }
        set
        {
            poolOfSlices = value;
        }
    }
    #endregion

    public bool CanCollide
    {
        get { return canCollide; }
        // Every assignment, true or false, calls SpawnParticles, which emits only if the new value
        // is true and a particle pool is set.
        set
        {
            canCollide = value;
            SpawnParticles();
        }
    }
    public bool WasAirborneOnCut
    {
        get { return wasAirborne; }
    }

    public bool IsOnTable
    {
        get { return isOnTable; }
    }

    #region rigidbody
    public Rigidbody2D Rg2d
    {
        get
        {
            // This checks the cached field, not the SlicedSprite property, so until that field is
            // filled the object's own Rigidbody2D is returned.
            if (slicedSprite == null)
            {
                return GetComponent<Rigidbody2D>();
            }
            return SlicedSprite.Rg2d;
        }
    }

    

    
    #endregion
    #region Vector2D
    public Vector3 Position
    {
        get
        {
            // Uses the collider bounds centre, which can differ from the transform position once a
            // slice is cut off-centre.
            return Polygon2D.bounds.center;
        }
    }
    #endregion

    #region FadeDelay
    public float FadeDelay
    {
        set
        {
            fadeDelay = value;
        }
    }
    #endregion

    #region FadeScript
    public bool CanFade
    {
        set
        {
            canFade = value;
            // True starts the fade after fadeDelay; false stops any running fade.
            if (canFade)
            {
                StartFade(fadeDelay);
            }
            else
            {
                StopFade();
            }
        }
    }


    /// <summary>
    /// Get fade script and if script doesn't exist, create it
    /// </summary>
    public FadeAndDestroy FadeScript
    {
        get
        {
            if (fadeScript == null)
            {
                fadeScript = this.GetComponent<FadeAndDestroy>();
            }
            if (fadeScript == null)
            {
                fadeScript = this.gameObject.AddComponent<FadeAndDestroy>();
            }
            return fadeScript;
        }
    }
    #endregion

    /// <summary>
    /// my pool of particles
    /// </summary>
    public Lean.LeanPool ParticlesPool
    {
        get { return particlesPool; }
    }

    #region SlicedSprite
    public SlicedSprite SlicedSprite
    {
        get
        {
            if (slicedSprite == null)
            {
                slicedSprite = this.GetComponent<SlicedSprite>();
            }
            return slicedSprite;
        }
    }
    #endregion

    #region PolygonCollider2D
    public PolygonCollider2D Polygon2D
    {
        get
        {
            if (polygon2D == null)
            {
                // Only the object's own collider is cached; when a SlicedSprite exists, its
                // collider is returned on each read.
                if (SlicedSprite == null)
                {
                    polygon2D = this.GetComponent<PolygonCollider2D>();
                }
                else
                {
                    return SlicedSprite.Polygon2D;
                }
            }
            return polygon2D;
        }
    }
    #endregion

    #region spriteBounds
    public Bounds SpriteBounds
    {
        get
        {
            // Recomputed on every read, so it follows changes to the sprite or renderer.
            if (SlicedSprite != null)
            {
                spriteBounds = SlicedSprite.SpriteBounds;
            }
            else
            {
                spriteBounds = this.GetComponent<SpriteRenderer>().bounds;
            }
            return spriteBounds;
        }
    }
    #endregion

    #region BoundsSize
    public float BoundsSize
    {
        get {
            // Zero means "not yet computed", so a real zero size would be recomputed each time.
            if (boundsSize == 0)
            {
                boundsSize = Polygon2D.bounds.size.magnitude;
            }
            return boundsSize;
        }
    }
    #endregion

    #region lastKnownVelocity
    public float LastKnownVelocity
    {
        get { return lastKnownVelocity; }
    }
    #endregion

    #region WiggleModule

    public WiggleModule AttachedWiggleModule
    {
        get
        {
            if (wiggleModule == null)
            {
                wiggleModule = this.GetComponent<WiggleModule>();
            }
            if (wiggleModule == null)
            {
                wiggleModule = this.gameObject.AddComponent<WiggleModule>();
            }
            return wiggleModule;
        }
    }
    #endregion

    #endregion

    #region functions

    private void Start()
    {
        initScale = this.transform.localScale;
    }

    public void InitSliceableObject(SliceableObject parentObject)
    {
        // Clears any fade carried over before the settings are copied from the parent.
        CanFade = false;
        particlesPrefab = parentObject.particlesPrefab;
        particlesPool = parentObject.particlesPool;
        slicedSprite = GetComponent<SlicedSprite>();
        // Sets the current scale and the stored scale that OnCreated restores, so both match the
        // parent.
        transform.localScale = initScale = parentObject.initScale;
        // Gives the SlicedSprite a back-reference to this script.
        slicedSprite.SliceableScript = this;

        // WiggleModule is added to either object if it is missing, so this copy never has a null
        // source or target.
        AttachedWiggleModule.CopyParameters(parentObject.AttachedWiggleModule);

        collisionSoundScript.InitFromParent(parentObject.collisionSoundScript);
        cutSound = parentObject.cutSound;
    }

    /// <summary>
    /// called when this object is cut
    /// </summary>
    public virtual void OnSliced()
    {
        AttachedWiggleModule.KillTween();
        Vector2[] vertices = Polygon2D.points.ToArray();
        // Replaces any earlier bounds diagonal with the area of this slice's own polygon.
        boundsSize = GetArea(ref vertices);//area of my own polygon, not the Parent's
        // Speed at the moment of the cut, exposed through LastKnownVelocity.
        lastKnownVelocity = Rg2d.velocity.magnitude;
        CheckIfAirborne();

        if (cutSound != "[None]")
        {
            MasterAudio.PlaySound(cutSound);
        }

        if ((particlesPool != null) && (particlesPool.transform.parent != null))
        {
            // The pool becomes a root object, so it no longer moves with its former parent or goes
            // away when that parent is destroyed.
            particlesPool.transform.SetParent(null);
        }
    }

    public void MyLog(string value)
    {
        // Entries pile up in the public log until DestroySlice clears it.
        log.Add(value);
    }

    /// <summary>
    /// fade and destroy - due to fade script - (pool system bind to destroy function)
    /// </summary>
    public void DestroySlice()
    {
        log.Clear();
        FadeScript.ClearAndDestroy();
    }

    /// <summary>
    /// in case created from pool, reset variables and init slice
    /// </summary>
    public virtual void OnCreated()
    {
        // FadeScript adds the component if needed, so Init always has a target before the fade
        // state is reset.
        FadeScript.Init();
        MyLog("OnCreated " + Time.realtimeSinceStartup);
        // Setting false runs StopFade, cancelling a fade left from a previous use of this pooled
        // object.
        CanFade = false;
        transform.localScale = initScale;
        Vector2[] vertices = Polygon2D.points.ToArray();
        boundsSize = GetArea(ref vertices);//area of my own polygon, not the Parent's

        AttachedWiggleModule.OnCreated();
    }
    /// <summary>
    /// check if myself was airborne when cut
    /// </summary>
    private void CheckIfAirborne()
    {
        // The game manager's table check takes priority, so a piece on the table is never counted
        // as airborne.
        isOnTable = CustomGameManager.Instance.IsOnTable(this);
        if (isOnTable)
        {
            wasAirborne = false;
            return;
        }
        // With no layer mask given, touching any collider at all means the piece was not airborne.
        wasAirborne = !Polygon2D.IsTouchingLayers();
    }

    /// <summary>
    /// call this function if should destroy this slice
    /// </summary>
    public void OnShouldBeDestroyed()
    {
        MyLog("OnShouldBeDestroyed " + Time.realtimeSinceStartup);
        AttachedWiggleModule.KillTween();
        FadeScript.ParentObject = this;
        // Stops the piece before handing it to the fade script for removal.
        Rg2d.velocity = Vector2.zero;
        FadeScript.ClearAndDestroy();
    }
    /// <summary>
    /// should fade as it's far far away
    /// </summary>
    private void StartFade(float time = 1)
    {
        if (FadeScript)
        {
            // Sets the script's own delay to zero and its fade time to 0.2, then passes the
            // requested time to Fade.
            FadeScript.ParentObject = this;
            FadeScript.m_FadeDelay = 0;
            FadeScript.m_FadeTime = 0.2f;
            FadeScript.Fade(time);
        }
    }

    /// <summary>
    /// stop fade timer
    /// </summary>
    public void StopFade()
    {
        if (FadeScript)
        {
            FadeScript.ParentObject = this;
            FadeScript.StopFade();
        }
        else
        {
            Debug.Log("no FadeScript");
        }

    }

    #region particles
    private void FixedUpdate()
    {
        // Clamps speed to 50 while keeping the direction, so a velocity of (60, 80), speed 100,
        // becomes (30, 40).
        if (Rg2d.velocity.magnitude > 50f)
        {
            Rg2d.velocity = Rg2d.velocity.normalized * 50f;
        }
    }


    protected virtual void SpawnParticles()
    {
        if (particlesPool == null)
        {
            return;
        }
        if (!canCollide)
        {
            return;
        }

        // Reads the slicedSprite field directly, so that field must be filled, by
        // InitSliceableObject or the SlicedSprite property, before CanCollide is set to true.
        GameObject particle = particlesPool.FastSpawn(slicedSprite.Polygon2D.bounds.center, transform.rotation, transform);
        if (particle)
        {

            SplashParticles particleScript = particle.GetComponent<SplashParticles>();
            particleScript.transform.position = slicedSprite.Polygon2D.bounds.center;
            particleScript.Emit();
            // Each splash returns to the pool three seconds after it is emitted.
            particlesPool.FastDespawn(particleScript.gameObject, 3);
        }
    }
    #endregion
    #region collide
    /// <summary>
    /// called when collided
    /// </summary>
    /// <param name="collision">collision data</param>
    public virtual void OnCollided(ref Collision2D collision)
    {
        if (!canCollide)
        {
            return;
        }
        // Contacts with objects tagged "Table" produce no wiggle.
        if (collision.gameObject.tag == "Table")
        {
            return;
        }
        // The wiggle strength comes from the relative impact speed.
        AttachedWiggleModule.OnCollision(collision.relativeVelocity.magnitude);
    }

    /// <summary>
    /// on collision
    /// </summary>
    /// <param name="collision">collisiondata</param>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Repeated enters from the same collider in a row are ignored.
        if (prevCollider == collision.collider)
        {
            return;
        }
        prevCollider = collision.collider;
        OnCollided(ref collision);
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
    }
    #endregion

    #region color
    /// <summary>
    /// get sliceable's color
    /// </summary>
    /// <returns></returns>
    private Color GetColor()
    {
        // Reads the whole texture, not only the sprite's rectangle, so the texture must allow
        // pixel reads.
        Texture2D my2DTexture = GetComponent<SpriteRenderer>().sprite.texture;
        Color[] my2DColors = my2DTexture.GetPixels(0, 0, my2DTexture.width, my2DTexture.height);
        Color picColor = new Color();
        int counted = 0;
        // Samples every second pixel; for 4 pixels, indices 0 and 2 are summed and counted is 2.
        for (int i = 0; i < my2DColors.Length; i+=2)
        {
            picColor += my2DColors[i];
            counted++;
        }
        // Divides each channel, including alpha, by the sample count to get the average.
        picColor = new Color(picColor.r / counted, picColor.g / counted, picColor.b / counted, picColor.a / counted);
        return picColor;
    }
    #endregion

    #region MathFunctions
    /// <summary>
    /// calculate area of polygon
    /// </summary>
    /// <param name="vertices">vertices to calculate from</param>
    /// <returns></returns>
    private float GetArea(ref Vector2[] vertices)
    {
        // Uses the shoelace formula in the form y[i] times (x[i-1] minus x[i+1]) with wrap-around,
        // halved and made positive. For the square (0,0),(1,0),(1,1),(0,1), only the last two
        // terms add 1 each, giving 2/2 = 1. It needs at least two points and works in the
        // collider's local units, ignoring transform scale.
        int n = vertices.Length;

        // first calculate
        float A = vertices[0].y * (vertices[n - 1].x - vertices[1].x);

        // then the rest
        for (int i = 1; i <= n - 1; i++)
        {
            A = A + vertices[i].y * (vertices[i - 1].x - vertices[(i + 1) % n].x);
        }
        return Mathf.Abs(A * 0.5f);
    }
    #endregion

    #region pool
    /// <summary>
    /// on validate -> we need it
    /// </summary>
    private void OnValidate()
    {
        // Keeps the pool's prefab in line with the particle prefab chosen in the inspector.
        if (particlesPool != null && particlesPrefab != null)
        {
            particlesPool.Prefab = particlesPrefab.gameObject;
        }
        // Tints the splash prefab with the sprite's average colour when that option is on.
        if (useSpriteColorForSplash && particlesPrefab != null)
        {
            particlesPrefab.startColor = GetColor();
        }
    }

    /// <summary>
    /// destroy pool
    /// </summary>
    private void OnDestroy()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        if (particlesPool)
        {

            // Slice meshes are cleared first, then every pooled particle, then the pool object
            // itself.
            if (SlicedSprite != null)
            {
                SlicedSprite.ClearMeshes();
            }

            particlesPool.DestroyAll();
            Destroy(particlesPool.gameObject);
            particlesPool = null;
        }
    }

    /// <summary>
    /// function spawn for pool
    /// </summary>
    private void OnSpawn()
    {
        // Records the spawn time that OnDespawn uses to detect very short-lived slices.
        MyLog("spawn by pool " + Time.realtimeSinceStartup);
        spawnTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// function despawn for pool
    /// </summary>
    private void OnDespawn()
    {
        float time = Time.realtimeSinceStartup;
        MyLog("despawn by pool " + Time.realtimeSinceStartup);
        // A despawn within 0.1 seconds of spawning sets missing and pauses the editor through
        // Debug.Break.
        if ((time - spawnTime) < 0.1f)
        {
            Debug.LogWarning("potentialy missing slice! " + this.gameObject.name);
            missing = true;
            Debug.Break();
        }
    }
    #endregion

    #region debug
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // The wire box is drawn only for objects that have a SlicedSprite.
        if (SlicedSprite != null)
        {
            Gizmos.DrawWireCube(Polygon2D.bounds.center, Polygon2D.bounds.extents * 2);
        }

    }
    #endregion
    #endregion
}
