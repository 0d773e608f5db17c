/*
 * Turns tap and key input into jumps, dashes and attacks, resolves attack hits, and reports the
 * hero's death once. Left-side taps jump and mark the jump as held. A right-side tap while the
 * jump is held publishes a dash; otherwise it starts the right attack animation and sets a lock
 * that only UnlockRight clears. The public Hit methods probe a circle at an attack point and act
 * on the collider found by its tag, counting kills in per-level PlayerPrefs keys that Start
 * resets. Update drives the jump animation and the landing sound, and it runs the post-death
 * countdown that hands the death to arcade or story mode exactly once.
 */
using System;
using Components;
using Assets.Scripts.Components.Trees;
using static Assets.Scripts.Utils.SceneLoadUtility;
using UnityEngine;
using UnityEngine.SceneManagement;
using Components.UI.Views;
using Tree = Assets.Scripts.Components.Trees.Tree;

namespace Assets.Scripts.Components
{
    public class Player : Actor
    {
        /// <summary>
        /// Animator trigger names. Only AttackRight is fired by the right-button handlers.
        /// </summary>
        private const string AttackLeft = "LeftAttack";
		private const string AttackRight = "RightAttack";

	    private const string ChargeLeft = "ChargeLeft";
		private const string ChargeRight = "ChargeRight";
	    private const string ReleaseLeft = "ReleaseLeft";
		private const string ReleaseRight = "ReleaseRight";

		/// <summary>
		/// Prefab spawned as a child of the hero when an EnemyBounce is hit, and removed 0.3 s
		/// later.
		/// </summary>
		[SerializeField] private GameObject explosion;

		public GameObject PlayerPrefab
		{
			get { return _playerPrefab; }
		}
		/// <summary>
		/// Prefab spawned as a child when the hero dies, and removed 0.3 s later.
		/// </summary>
		[SerializeField] private GameObject _deadExplosion;
		[SerializeField] private GameObject _playerPrefab;
		public Transform LeftAttack;
		public Transform RightAttack;

		/// <summary>
		/// World-space radius of the OverlapCircle probe shared by all four Hit methods.
		/// </summary>
		public float AttackRadius;

		/// <summary>
		/// Layer masks that limit what each side's probe can find. Colliders on other layers are
		/// invisible to the hits.
		/// </summary>
		public LayerMask MaskLeft;
		public LayerMask MaskRight;

	    /// <summary>
	    /// Seconds left after death before the death is reported. Update resets it to 0.7 on every
	    /// frame while alive, so the countdown always starts at the moment of death.
	    /// </summary>
	    private float _timeLeft = 0.7f;
	    private float _shakeAmount = 0.04f;

	    private Animator _animator;
		/// <summary>
		/// Fallback debris used when the roster returns no destruction prefab. Each part is
		/// activated and destroyed after 3 s.
		/// </summary>
		[SerializeField] private GameObject[] _deadParts;
		private Roster _roster;
		private ButtonEventCollector _rightButtonEventCollerctor;
	    private ButtonEventCollector _jumpButtonEventCollector;
		/// <summary>
		/// Set when an attack starts. While set, it blocks new attacks and makes OnKeyPress ignore
		/// every key. Only UnlockRight clears it.
		/// </summary>
		private bool _eventKeyLock;
	    private Camera _camera;
	    private Vector3 _origin;
	    [SerializeField] private bool _isShaking = false;

	    [SerializeField] private DebugControls _debugControls;
		[SerializeField] private DebugControls _jumpControls;

		/// <summary>
		/// Decides which tap handlers Start subscribes, where the death is reported, and what
		/// OnDestroy unsubscribes. It can be flipped at runtime through Enable/DisableArcadeMode.
		/// </summary>
		[SerializeField] private bool _isArcadeMode;
	    /// <summary>
	    /// Set on every airborne, off-wall frame and cleared on the first grounded frame, so the
	    /// landing sound plays once per landing.
	    /// </summary>
	    private bool _isFirstGrounded;

	    private NEvents.Subscription _pauseEventSubscription;
		private NEvents.Subscription _unpauseEventSubscription;
		public static bool CanPause = true;
	    private AudioController _audioController;
	    /// <summary>
	    /// True from a left-side tap down, or any jump-control press, until the matching release. A
	    /// right tap in that window becomes a dash instead of an attack.
	    /// </summary>
	    private bool _isJumpButtonPressed;
	    private bool longClickR = false;

	    private AsyncSceneLoader _loader = new AsyncSceneLoader(LoadSceneMode.Single);
	    /// <summary>
	    /// Latches the death report so it fires once. After that it also enables the loader's
	    /// progress polling.
	    /// </summary>
	    private bool _isLoad;

	    /// <summary>
	    /// The empty lambda initialisers let Invoke be called without a null check when nobody has
	    /// subscribed.
	    /// </summary>
	    public event Action<Player> OnJumped = a => { };
		public event Action<Player> OnHit = a => { };

		/// <summary>
		/// Points to the last Player whose Awake ran.
		/// </summary>
		public static Player Instance { get; private set; }

	    public bool IsArcadeMode
	    {
		    get { return _isArcadeMode; }
	    }

	    private void OnEnable()
		{
			_debugControls.OnPressed += OnKeyPress;
			_debugControls.OnReleased += OnKeyRelease;
			_jumpControls.OnReleased += OnKeyRelease;
			_jumpControls.OnPressed += OnKeyJump;

			// The returned subscriptions are kept so that OnDisable can remove exactly these
			// handlers.
			_pauseEventSubscription = NEvents.EventHub.Current.Subscribe(EventTypes.Pause, OnPauseState);
			_unpauseEventSubscription = NEvents.EventHub.Current.Subscribe(EventTypes.Unpause, OnUnPauseState);
		}

		private void OnDisable()
		{
			_debugControls.OnPressed -= OnKeyPress;
			_debugControls.OnReleased -= OnKeyRelease;
			_jumpControls.OnReleased -= OnKeyRelease;
			_jumpControls.OnPressed -= OnKeyJump;

			// The hub may already be gone when the game shuts down, so each unsubscribe is skipped
			// in that case.
			if (NEvents.EventHub.Current != null)
			{
				NEvents.EventHub.Current.Unsubscribe(_pauseEventSubscription);
			}

			if (NEvents.EventHub.Current != null)
			{
				NEvents.EventHub.Current.Unsubscribe(_unpauseEventSubscription);
			}
		}

	    private void OnPauseState()
		{
			StopPlayer();
		}

		private void OnUnPauseState()
		{
			// Unpause only clears the stopped flag. Any state that StopActor changed is left as
			// Actor handles it.
			IsStopped = false;
		}

		protected override void Awake()
		{
			base.Awake();
			Instance = this;
			_animator = GetComponent<Animator>();
			_audioController = GetComponent<AudioController>();
			_roster = GetComponent<Roster>();

			// The cached main camera is read by Start for _origin and used by HitRight for
			// CameraShake, so the scene needs a camera tagged MainCamera.
			_camera = Camera.main;
		}

		protected override void Start()
		{
			base.Start();

		    if (IsArcadeMode)
		    {
				TwoSideTapControllerView.TapEvents.OnTapDown += TapEventsOnOnTapDown;
				TwoSideTapControllerView.TapEvents.OnTapDownLong += TapEventsOnOnTapDownLong;
				TwoSideTapControllerView.TapEvents.OnTapUpLong += TapEventsOnOnTapUpLong;
				TwoSideTapControllerView.TapEvents.OnTapUp += TapEventsOnOnTapUp;
			}
		    else
		    {
				TwoSideTapControllerView.TapEvents.OnTapDown += TapEventsOnOnTapDown;
				TwoSideTapControllerView.TapEvents.OnTapDownLong += TapEventsOnOnTapDownLong;
				TwoSideTapControllerView.TapEvents.OnTapUpLong += TapEventsOnOnTapUpLong;
				TwoSideTapControllerView.TapEvents.OnTapUp += TapEventsOnOnTapUp;
				// Story mode also clears sticky objects on every tap down, whichever side is
				// tapped.
				TwoSideTapControllerView.TapEvents.OnTapDown += StickyObject.RemovesStickyObjects;
			}

			_origin = _camera.transform.position;

			// Any level the loader finishes is accepted immediately, with no further confirmation
			// step.
			_loader.LevelLoaded += () =>
		    {
			    _loader.AcceptLoad();
		    };

		    // Resets the per-level kill counters that HitRight increments, so the counts cover
		    // only the current level.
		    PlayerPrefs.SetInt("TreesForLevel", 0);
		    PlayerPrefs.SetInt("BearsForLevel", 0);
		    PlayerPrefs.SetInt("SkunksForLevel", 0);

		    var googleAuthHelper = FindObjectOfType<global::Components.Integrations.GooglePlayOAuthHelper>();

		    if (googleAuthHelper != null)
		    {
			    Debug.Log("Saving to cloud");
			}
		    else
		    {
			    Debug.Log("Cannot find Google Auth Helper");
		    }

		    if (IsArcadeMode)
		    {
			    // Arcade mode expects a MainSpawn object. If the scene has none, one is created at
			    // the hero's starting position.
			    var mainSpawn = GameObject.Find("MainSpawn");
			    if (mainSpawn == null)
			    {
				    mainSpawn = new GameObject("MainSpawn");
				    mainSpawn.transform.position = transform.position;
			    }
		    }
		}

	    private void TapEventsOnOnTapUp(TwoSideTapControllerView.TapEventArgs tapEventArgs)
	    {
		    // Releasing the left side ends the jump and clears the held flag. Releasing the right
		    // side does nothing.
		    if (tapEventArgs.Side.Equals(TwoSideTapControllerView.ViewSide.Left))
		    {
				OnLongJumpPressUp();
			    _isJumpButtonPressed = false;
			}
			else
			{
			}
		}

	    private void TapEventsOnOnTapUpLong(TwoSideTapControllerView.TapEventArgs tapEventArgs)
	    {
		    if (tapEventArgs.Side.Equals(TwoSideTapControllerView.ViewSide.Left))
		    {
			    OnLongJumpPressUp();
			    _isJumpButtonPressed = false;
			}
			else
			{
			}
		}

	    private void TapEventsOnOnTapDownLong(TwoSideTapControllerView.TapEventArgs tapEventArgs)
	    {
		    if (tapEventArgs.Side.Equals(TwoSideTapControllerView.ViewSide.Left))
		    {
				OnLongJumpPressDown();
		    }
		    else
		    {
			}
		}

	    /// <summary>
	    /// The held flag is set even if OnJump refused the jump in mid-air, so a right tap while
	    /// the finger stays down still dashes.
	    /// </summary>
	    private void TapEventsOnOnTapDown(TwoSideTapControllerView.TapEventArgs tapEventArgs)
	    {
		    if (tapEventArgs.Side.Equals(TwoSideTapControllerView.ViewSide.Left))
		    {
			    OnJump();
			    _isJumpButtonPressed = true;
			}
			else
			{
			    // The current held state is passed in, so this overload decides between dash and
			    // attack without reading the field itself.
			    HandleRightButton(_isJumpButtonPressed);
			}
	    }

	    protected override void Update()
		{
			base.Update();

			// Grounded sets Jump to false and airborne-off-wall sets it to true. On a wall the
			// value is left as it was.
			if (IsGrounded)
			{
				_animator.SetBool("Jump", false);
			}
			else if (!IsWall)
			{
				_animator.SetBool("Jump", true);
			    _isFirstGrounded = true;
			}

		    Grounded();

            // Example at 60 fps: 0.7 s minus about 0.0167 s per frame reaches zero on roughly the
            // 42nd frame after death.
            if (IsDead)
		    {
		        _timeLeft -= Time.deltaTime;
		    }
            else
		    {
		        _timeLeft = 0.7f;
	        }

		    if (_timeLeft <= 0 && !_isLoad)
		    {
                if (IsArcadeMode)
			    {
				    ArcadeMode.FireEvent(ArcadeMode.EventType.PlayerDead);
                    // Freezes the body completely once the death is reported, so it stops drifting
                    // after KillPlayer had released all constraints.
                    _rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;

				    Debug.Log("Player dead");

				    _isLoad = true;
			    }
			    else
			    {
                    _rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
				    StoryMode.KillPlayer();
				    _isLoad = true;
			    }
		    }

            // Loader progress is polled only after the death has been reported.
            if (_loader != null && _isLoad)
            {
                _loader.UpdateProgress();
            }

            // Debug key input is polled every frame, including after death.
            _debugControls.HandleDebugKeys();
			_jumpControls.HandleDebugKeys();
		}

		protected override void OnCollisionEnter2D(Collision2D collision)
		{
			base.OnCollisionEnter2D(collision);
		}

		/// <summary>
		/// A positive key clears sticky objects and goes to the left handler. A negative key goes
		/// to the right handler. Both are ignored while an attack lock is held.
		/// </summary>
		private void OnKeyPress(bool isPositive)
		{
			if (_eventKeyLock)
			{
				return;
			}

			if (isPositive)
			{
			    StickyObject.RemovesStickyObjects();
				HandleLeftButton();
			}
			else
			{
				HandleRightButton();
			}
		}

		/// <summary>
		/// Any key release ends the jump and clears the held flag, whichever direction was
		/// released.
		/// </summary>
		private void OnKeyRelease(bool isPositive)
		{
			OnLongJumpPressUp();
		    _isJumpButtonPressed = false;
		}

		private void OnKeyJump(bool isPositive)
		{
			if (IsDead)
			{
				return;
			}

		    // Set before the direction check, so a negative jump-key press also makes the next
		    // right press a dash.
		    _isJumpButtonPressed = true;

			if (isPositive)
			{
			    StickyObject.RemovesStickyObjects();
				OnJump();
			}
			else
			{

			}
		    
        }

		public void NotifyAfterEnemyDelete()
		{

		}

		public void EndLevel()
		{

		}

	    private void HandleLeftButton()
		{
			if (IsDead)
			{
				return;
			}
		}

	

        private void HandleRightButton()
		{
			if (IsDead)
			{
				return;
			}

		    // Both mode branches behave the same way: a held jump publishes DASH, plays the dash
		    // sound and skips the attack.
		    if (IsArcadeMode)
		    {
		        if (_isJumpButtonPressed)
		        {
		            Debug.Log("Dash Arcade");
		            NEvents.EventHub.Current.Publish("DASH");
		            _audioController.Dush();
		            return;
		        }
		    }
            else
            {
	            if (_isJumpButtonPressed)
	            {
	                Debug.Log("Dash Arcade");
	                NEvents.EventHub.Current.Publish("DASH");
	                _audioController.Dush();
	                return;
	            }
            }

            // Attacking sets the lock, so further right presses do nothing until UnlockRight runs.
            if (!_eventKeyLock && !longClickR)
			{
				_animator.SetTrigger(AttackRight);
				GetComponent<AudioController>().Swoosh(false);
				_eventKeyLock = true;
			}
		}

	    private void HandleRightButton(bool isJumpPressed)
	    {
	        if (IsDead)
	        {
	            return;
	        }

	        if (isJumpPressed)
	        {
	            NEvents.EventHub.Current.Publish("DASH");
	            _audioController.Dush();
	            return;
	        }

	        if (!_eventKeyLock && !longClickR)
	        {
	            // Falls back to GetComponent when the cached animator is still null.
	            var animator = _animator == null ? GetComponent<Animator>() : _animator;
	            animator.SetTrigger(AttackRight);
	            GetComponent<AudioController>().Swoosh(false);
	            _eventKeyLock = true;
	        }
	    }

		/// <summary>
		/// Acts only on the first collider the probe returns. A tree is not cut; it is only
		/// scheduled for destruction after 1 s. An enemy is released. Nothing is counted.
		/// </summary>
		public void HitLeft()
		{
			var collider = Physics2D.OverlapCircle(LeftAttack.position, AttackRadius, MaskLeft);

			if (collider == null)
			{
				return;
			}

			if (collider.CompareTag("Tree"))
			{
				var tree = collider.GetComponent<Tree>();
				GetComponent<AudioController>().HitTree();

				Destroy(collider.gameObject, 1);
			}

			if (collider.CompareTag("Enemy"))
			{
				GetComponent<AudioController>().HitFlesh();
				collider.GetComponent<Enemy>().Release();
			}
		}

		/// <summary>
		/// Same as HitLeft on the right side, but a tree is cut first and destroyed after 5 s. No
		/// counters change.
		/// </summary>
		public void HitRightCh()
		{
			var collider = Physics2D.OverlapCircle(RightAttack.position, AttackRadius, MaskRight);

			if (collider == null)
			{
				return;
			}

			if (collider.CompareTag("Tree"))
			{
				var tree = collider.GetComponent<Tree>();
				GetComponent<AudioController>().HitTree();
				tree.Cut();

				Destroy(collider.gameObject, 5);
			}

			if (collider.CompareTag("Enemy"))
			{
				GetComponent<AudioController>().HitFlesh();
				collider.GetComponent<Enemy>().Release();
			}
		}

		/// <summary>
		/// The left-side counterpart of HitRightCh: it cuts trees and destroys them after 5 s, and
		/// counts nothing.
		/// </summary>
		public void HitLeftCh()
		{
			var collider = Physics2D.OverlapCircle(LeftAttack.position, AttackRadius, MaskLeft);

			if (collider == null)
			{
				return;
			}

			if (collider.CompareTag("Tree"))
			{
				var tree = collider.GetComponent<Tree>();
				GetComponent<AudioController>().HitTree();
				tree.Cut();

				Destroy(collider.gameObject, 5);
			}

			if (collider.CompareTag("Enemy"))
			{
				GetComponent<AudioController>().HitFlesh();
				collider.GetComponent<Enemy>().Release();
			}
		}
		
		/// <summary>
		/// The only hit that counts kills and shakes the camera. Each tag check is independent, but
		/// a single collider carries one tag, so at most one branch runs.
		/// </summary>
		public void HitRight()
		{
			var collider = Physics2D.OverlapCircle(RightAttack.position, AttackRadius, MaskRight);

			if (collider == null)
			{
				return;
			}

			if (collider.CompareTag("Tree"))
			{
				OnHit.Invoke(this);
                _camera.GetComponent<CameraShake>().ShakeCamera();
                var tree = collider.GetComponent<Tree>();
				_audioController.HitTree();
				tree.Cut();

				Destroy(collider.gameObject, 5);

			    // Read, increment and write back. For example, TreesForLevel at 2 becomes 3.
			    int trees = PlayerPrefs.GetInt("TreesForLevel", 0);
			    trees++;
			    PlayerPrefs.SetInt("TreesForLevel", trees);
			}

			if (collider.CompareTag("Enemy"))
			{
			    _camera.GetComponent<CameraShake>().ShakeCamera();
			    _audioController.HitFlesh();
                collider.GetComponent<Enemy>().Release();

			    // Enemy kills are stored under BearsForLevel.
			    int bears = PlayerPrefs.GetInt("BearsForLevel", 0);
			    bears++;
			    PlayerPrefs.SetInt("BearsForLevel", bears);
			}

		    if (collider.CompareTag("EnemyBounce"))
		    {
                _camera.GetComponent<CameraShake>().ShakeCamera();
                _audioController.HitFlesh();

				// The effect is parented to the hero, so it follows the hero during its 0.3 s
				// life.
				var explosionInstance = Instantiate(explosion, transform);
			    explosionInstance.SetActive(true);

		        var enemyBounce = collider.gameObject.GetComponent<EnemyBounce>();
				enemyBounce.ExplosionStart();

				Destroy(explosionInstance, 0.3f);

		        int skunks = PlayerPrefs.GetInt("SkunksForLevel", 0);
		        skunks++;
		        PlayerPrefs.SetInt("SkunksForLevel", skunks);
			}

			// Fires OnHit and schedules the object for destruction after 5 s, without calling
			// anything on it or counting it.
			if (collider.CompareTag("TreeHeart"))
		    {
                OnHit.Invoke(this);
                _camera.GetComponent<CameraShake>().ShakeCamera();
                var treeHeart = collider.GetComponent<TreeHeart>();
		        GetComponent<AudioController>().HitTree();
		        Destroy(collider.gameObject, 5);
		    }

		    if (collider.CompareTag("Destroyable"))
		    {
                _camera.GetComponent<CameraShake>().ShakeCamera();
                var destroyableItem = collider.GetComponent<Assets.Scripts.Components.DestroyableItems.DestroyableItem>();
                GetComponent<AudioController>().HitTree();
		        destroyableItem.Cut();
		        Destroy(collider.gameObject, 5);
            }

		    if (collider.CompareTag("DestroyablePart"))
		    {
                _camera.GetComponent<CameraShake>().ShakeCamera();
                var destroyablePart = collider.GetComponent<Assets.Scripts.Components.DestroyableItems.DestroyablePart>();
                GetComponent<AudioController>().HitTree();
		        destroyablePart.Cut();
		        Destroy(collider.gameObject, 5);
            }

		    // A bridge is cut but never destroyed here.
		    if (collider.CompareTag("Bridge"))
		    {
                _camera.GetComponent<CameraShake>().ShakeCamera();
                var bridge = collider.GetComponent<Assets.Scripts.Components.InteractiveItems.Bridge>();
		        GetComponent<AudioController>().HitTree();
		        bridge.Cut();
		    }
	    }
		
	    /// <summary>
	    /// Runs once because of the IsDead guard. The sprite and animator are switched off,
	    /// constraints are released, and debris takes the body's place. Update then counts down and
	    /// reports the death.
	    /// </summary>
	    public void KillPlayer(bool isEnemy)
        {
            if (IsDead)
            {
                return;
            }
            IsDead = true;
            StopActor();

			_rigidbody.constraints = RigidbodyConstraints2D.None;
			_animator.enabled = false;
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
			var destructionPrefab = _roster.GetDestructionPrefab();
		    if (destructionPrefab == null)
		    {
			    foreach (var part in _deadParts)
			    {
				    part.SetActive(true);
				    Destroy(part, 3);
			    }
		    }
		    else
		    {
			    // Only the direct children of the spawned prefab are activated and timed for
			    // destruction.
			    var partsGO = Instantiate(destructionPrefab, transform.position, Quaternion.identity);
			    if (partsGO != null)
			    {
				    foreach (Transform part in partsGO.transform)
				    {
					    part.gameObject.SetActive(true);
					    Destroy(part.gameObject, 3);
				    }
			    }
		    }

            var deadGameObject = Instantiate(_deadExplosion, transform);
            if (deadGameObject != null)
            {
                deadGameObject.SetActive(true);
                Destroy(deadGameObject, 0.3f);
            }
        }

		private void HidePlayer()
        {
            // Requires a direct child named Body.
            transform.FindChild("Body").gameObject.SetActive(false);
            _rigidbody.isKinematic = true;
        }

        private void UnlockRight()
	    {
		    _eventKeyLock = false;
	    }

        private void OnLongJumpPressDown()
        {
            if (IsDead)
            {
                return;
            }
        }

        private void OnLongJumpPressUp()
        {
			EndJump();
        }

		private void OnJump()
		{
			// A jump is allowed only when grounded or touching a wall. A jump from a wall also
			// fires Climb.
			if (IsDead || (!IsGrounded && !IsWall))
			{
				return;
			}

			if (IsWall)
			{
				_animator.SetTrigger("Climb");
			}

			BeginJump();
			OnJumped.Invoke(this);
		}

	    private void Grounded()
	    {
		    // Plays the landing sound only on the first grounded frame after an airborne frame.
		    if (IsGrounded && _isFirstGrounded)
		    {
                _isFirstGrounded = false;
                _audioController.Grounded();
            }
	    }

        public void WalkingRightLeg()
        {
            _audioController.WalkingRightLeg();
        }

        public void WalkingLeftLeg()
        {
            _audioController.WalkingLeftLeg();
        }

	    public void StopPlayer()
	    {
		    StopActor();
	    }

        public void EnableArcadeMode()
        {
	        _isArcadeMode = true;
        }

        public void DisableArcadeMode()
        {
            _isArcadeMode = false;
        }

        public void DownSpeed(float speedDown)
        {
			// The result is clamped to 0 through 1800. For example, DownSpeed(500) from 300 gives
			// -200, which becomes 0.
			Speed -= speedDown;
            Speed = Mathf.Clamp(Speed, 0f, 1800f);
        }

        public void UpSpeed(float speedUp)
        {
			// For example, UpSpeed(200) from 1700 gives 1900, which is clamped to 1800.
			Speed += speedUp;
            Speed = Mathf.Clamp(Speed, 0f, 1800f);
		}

		public void OnDestroy()
		{
			// The tap events are static and would keep calling a destroyed hero. Every handler is
			// removed whatever the mode, as the mode may have changed since Start.
			TwoSideTapControllerView.TapEvents.OnTapDown -= TapEventsOnOnTapDown;
			TwoSideTapControllerView.TapEvents.OnTapDownLong -= TapEventsOnOnTapDownLong;
			TwoSideTapControllerView.TapEvents.OnTapUpLong -= TapEventsOnOnTapUpLong;
			TwoSideTapControllerView.TapEvents.OnTapUp -= TapEventsOnOnTapUp;
			TwoSideTapControllerView.TapEvents.OnTapDown -= StickyObject.RemovesStickyObjects;
		}
	}
}
