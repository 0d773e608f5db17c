/*
 * Plays the character's one-shot sound effects. Footsteps go through the separately assigned
 * walking source and every other clip through the AudioSource on this object, so footsteps can be
 * mixed or muted apart from the rest.
 */
using UnityEngine;

namespace Assets.Scripts.Components
{
	public class AudioController : MonoBehaviour 
	{	
		

		[Header("Walking")]
		[SerializeField]
		private AudioSource _sourceW;

		[SerializeField]
		private AudioClip _walkLeftLeg;

		[SerializeField]
		private AudioClip _walkRightLeg;

		[SerializeField]
		private AudioClip _swooshL;

		[SerializeField]
		private AudioClip _swooshR;

		[SerializeField]
		private AudioClip _hitTree;

		[SerializeField]
		private AudioClip _hitFlesh;

		[SerializeField]
		private AudioClip _startJump;

		[SerializeField]
		private AudioClip _dush;

		[SerializeField]
		private AudioClip _grounded;

		[SerializeField]
		private AudioClip _die;

		[SerializeField]
		private AudioClip _saw;


		/// <summary>
		/// Fetched in Awake, so the play methods below need Awake to have run and an AudioSource on
		/// this object.
		/// </summary>
		private AudioSource _source;

		private void Awake()
		{
			_source = GetComponent<AudioSource>();
		}

		public void Swoosh(bool isLeft)
		{
			// PlayOneShot lets a new swoosh overlap one still playing instead of cutting it off.
			_source.PlayOneShot(isLeft?  _swooshL: _swooshR );
		}

		public void WalkingLeftLeg()
		{
			_sourceW.PlayOneShot(_walkLeftLeg);
		}

		public void WalkingRightLeg()
		{
			_sourceW.PlayOneShot(_walkRightLeg);
		}

		public void HitTree()
		{
			_source.PlayOneShot(_hitTree);
		}

		public void HitFlesh()
		{
			_source.PlayOneShot(_hitFlesh);
		}

		public void Dush()
		{
			_source.PlayOneShot(_dush);
		}

		public void Grounded()
		{
			_source.PlayOneShot(_grounded);
		}

		public void JumpStart()
		{
			_source.PlayOneShot(_startJump);
		}

		public void Die()
		{
			_source.PlayOneShot(_die);
		}

		public void Saw()
		{
			_source.PlayOneShot(_saw);
		}
	}
}
