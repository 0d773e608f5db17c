/*
 * Runs the actor's dash. The Dash button plays the dash sound and publishes the DASH string on
 * EventHub; the handler that Awake subscribes to EventTypes.Dash triggers the animation, applies
 * an impulse and marks the dash active. Update ends the dash after _maxDashTime seconds, and
 * collisions while dashing shake the camera, play hit sounds and spawn a short-lived explosion.
 */
using NEvents;
using UnityEngine;

namespace Assets.Scripts.Components
{
	[RequireComponent(typeof(Actor))]
	public class DashActorComponent : DefaultActorComponent
	{
		public const string Dash = "DASH";

		private Subscription _dashEventSubscription;
		private CameraShake _cameraShake;

		private bool _isDashActive;

		[SerializeField]
		private GameObject explosion;

		private Animator _animator;
		private AudioController _audioController;
		private Actor _actor;
		private Rigidbody2D _rigidbody;

		[SerializeField]
		private float _speed = 10f;

		private float _timer;

		[SerializeField]
		private float _maxDashTime = 2f;

		private void Awake()
		{
			// Kept so OnDestroy can unsubscribe it.
			_dashEventSubscription = EventHub.Current.Subscribe(global::Components.EventTypes.Dash, HandleDashAction);
			Debug.Log("Subscribe on dash");

			_animator = GetComponent<Animator>();
			_audioController = GetComponent<AudioController>();

			if (_animator == null)
			{
				Debug.LogWarning("Dash needs animator component");
			}

			_cameraShake = Camera.main.GetComponent<CameraShake>();

			if (_cameraShake == null)
			{
				Debug.LogWarning("Camera Shake not attached");
			}

			_actor = GetComponent<Actor>();
			_rigidbody = GetComponent<Rigidbody2D>();
		}

		private void Update()
		{

			if (Input.GetButtonDown("Dash"))
			{
				_audioController.Dush();
				EventHub.Current.Publish(Dash);
			}

			if (_isDashActive)
			{

				if (_timer < _maxDashTime)
				{
					_timer += Time.deltaTime;

					// With _maxDashTime 2, the dash ends in the first frame the timer reaches 2
					// seconds, and jumping is allowed again.
					if (_timer >= _maxDashTime)
					{
						_isDashActive = false;
						_actor.CanJump = true;
						_timer = 0;
					}
				}
			}
			else
			{
				_timer = 0;
			}
			_animator.SetBool("IsDashing", _isDashActive);
		}

		private void OnCollisionEnter2D(Collision2D other)
		{
			if (other != null)
			{
				if (other.gameObject.CompareTag("EnemyBounce")  && _isDashActive)
				{
					_cameraShake.ShakeCamera();
					_audioController.HitFlesh();
					var explosionInstance = Instantiate(explosion, transform);
					explosionInstance.SetActive(true);
					var enemy = other.gameObject.GetComponent<EnemyBounce>();
				   
					enemy.ExplosionStart();
					Destroy(explosionInstance, 0.3f);
				}

				if (other.gameObject.CompareTag("Enemy") && _isDashActive)
				{
					_cameraShake.ShakeCamera();
					_audioController.HitFlesh();
					other.gameObject.GetComponent<Enemy>().Release();
				}

				// This tag is not in the stopping list below, so the dash keeps going after
				// breaking the platform.
				if (other.gameObject.CompareTag("CrushedPlatform") && _isDashActive)
				{
					var obj = other.transform.parent.gameObject;
					// Passing true includes inactive children, so the hidden broken pieces under
					// the parent are switched on.
					var graphicItems = obj.GetComponentsInChildren<Transform>(true);
					foreach (var item in graphicItems)
					{
						item.gameObject.SetActive(true);
					}
					Destroy(other.gameObject);
					_audioController.HitTree();
					_cameraShake.ShakeCamera();
				}

				// Enemy and EnemyBounce also match here, so a dash hit on them gets both sounds
				// and a second shake. Any of these tags ends the dash, whether or not a dash is
				// active.
				if (other.gameObject.CompareTag("Platform") || other.gameObject.CompareTag("River") || other.gameObject.CompareTag("DestroyablePart") || other.gameObject.CompareTag("Enemy") || other.gameObject.CompareTag("EnemyBounce"))
				{
					if (_isDashActive)
					{
						_audioController.HitTree();
						_cameraShake.ShakeCamera();
						var explosionInstance = Instantiate(explosion, transform);
						explosionInstance.SetActive(true);
						Destroy(explosionInstance, 0.3f);
					}
					_isDashActive = false;
					_actor.CanJump = true;
				}
			}
			else
			{
				Debug.Log("Nothing to collide.");
			}

		}

		private void OnDestroy()
		{
			if (EventHub.Current != null)
			{
				EventHub.Current.Unsubscribe(_dashEventSubscription);
			}
		}

		private void HandleDashAction()
		{
			// Only a dash that is already active while grounded is ignored, so a new dash can
			// start in the air while one is still running.
			if (_actor.IsGrounded && _isDashActive) return;
			_animator.SetTrigger("Dash");
			// With negative gravity the impulse points down: speed 10 and gravity y -9.81 give (0,
			// -98.1).
			_rigidbody.AddForce(Vector2.up * _speed * Physics2D.gravity.y, ForceMode2D.Impulse);
			_isDashActive = true;
		}
	}
}
