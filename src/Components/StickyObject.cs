/*
 * Makes an enemy latch onto the player on contact through a DistanceJoint2D and slow the player,
 * and lets taps knock latched enemies off one hit at a time. All latched enemies share one static
 * stack, so each tap damages only the enemy that attached last. When that enemy's health reaches
 * zero it is popped, plays its death animation and gives the player back the speed it took. The
 * joint is released and the layer changed only later, by an animation event at the end of the
 * death animation.
 */
using System.Collections.Generic;
using Assets.Scripts.Components;
using Components.UI.Views;
using Extentions.Monads;
using UnityEngine;

namespace Components
{

    public class StickyObject : MonoBehaviour
    {
        private const string StickyEnemiesLayer = "StickyEnemies";

        private const string OnDeadAnimationTrigger = "OnDead";

        private const string OnHitAnimationTrigger = "OnHit";

        private DistanceJoint2D _distanceJoint2D;

        private bool _isConnected;

        private Animator _animator;

        private Player _player; 

        [Range(1, 10)]
        [SerializeField]
        private float _distance = 1;

        [Range(1, 10)]
        [SerializeField]
        private int _health = 5;

        [SerializeField]
        private float _speedDown = 200;

        private static void AddStickyObject(StickyObject stickyObject)
        {
            StickyObjects.Push(stickyObject);
        }

        /// <summary>
        /// Called once per tap, and does nothing when no enemy is latched. Health drops on the top
        /// enemy only, so health 5 takes five calls: the first four play the hit animation and the
        /// fifth pops it.
        /// </summary>
        public static void RemovesStickyObjects()
        {
            // Enemies destroyed while latched, with their level, are dropped and give the speed
            // they took back to a player that is still there.
            while (StickyObjects.Count > 0 && StickyObjects.Peek() == null)
            {
                var destroyed = StickyObjects.Pop();
                if (destroyed._player != null)
                    destroyed._player.UpSpeed(destroyed._speedDown);
            }

            if (StickyObjects.Count == 0)
            {
                return;
            }

            var currentSticky = StickyObjects.Peek();

            if (--currentSticky.Health <= 0)
            {
                StickyObjects.Pop().OnDestroyStickyObject();
            }
            else
            {
                //Avoid re-popping stickies

                StickyObjects.Peek().OnHitStickyObject();
            }
        }

        /// <summary>
        /// Has the tap event's signature and ignores the event arguments.
        /// </summary>
        public static void RemovesStickyObjects(TwoSideTapControllerView.TapEventArgs e)
        {
            RemovesStickyObjects();
        }

        public bool IsConnected
        {
            get { return _isConnected; }
            private set { _isConnected = value; }
        }

        public int Health
        {
            get { return _health; }
            set { _health = value; }
        }

        private void Awake()
        {
            _distanceJoint2D = GetComponent<DistanceJoint2D>();

            _animator = GetComponent<Animator>();
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            IfCollisionEnter(other, "Player", ResolvePlayerCollision);
        }

        private void IfCollisionEnter(Collision2D collision, string gameobjectTag, System.Action<Collision2D> apply)
        {
            Maybe.If(
                    Maybe.With(collision, c => c.gameObject),
                    c => c.CompareTag(gameobjectTag)
                )
                .Do(c => apply(collision));
        }

        private void ResolvePlayerCollision(Collision2D other)
        {
            // The guard keeps a second contact from pushing this enemy onto the stack again or
            // slowing the player twice.
            if (IsConnected == false)
            {
                _distanceJoint2D.connectedBody = other.rigidbody;

                _distanceJoint2D.autoConfigureConnectedAnchor = false;

                _distanceJoint2D.autoConfigureDistance = false;

                // Auto-configuration is turned off just above, so the anchor and the _distance
                // length set here are the ones the joint keeps.
                _distanceJoint2D.connectedAnchor = other.rigidbody.GetPoint(other.rigidbody.position);

                _distanceJoint2D.distance = _distance;

                AddStickyObject(this);

                gameObject.layer = LayerMask.NameToLayer(StickyEnemiesLayer);

                IsConnected = true;

                // The player is cached so the same _speedDown can be handed back when this enemy
                // is destroyed.
                _player = other.gameObject.GetComponent<Player>();

                _player.DownSpeed(_speedDown);
            }
        }

        private void OnHitStickyObject()
        {
            _animator.SetTrigger(OnHitAnimationTrigger);
        }

        private void OnDestroyStickyObject()
        {
            _animator.SetTrigger(OnDeadAnimationTrigger);

            if(_player != null) 
                _player.UpSpeed(_speedDown);
        }

        //Animation Event
        public void DestroyStickyObjectWhenAnimationEnds()
        {
            // Runs from an animation event after the death animation. It detaches the joint and
            // moves the object to the NonPlayer layer.
            _distanceJoint2D.connectedBody = null;

            _distanceJoint2D.enabled = false;

            gameObject.layer = LayerMask.NameToLayer("NonPlayer");
        }

        /// <summary>
        /// Shared by every instance, with the most recently attached enemy on top.
        /// </summary>
        private static readonly Stack<StickyObject> StickyObjects = new Stack<StickyObject>();
    }
}
