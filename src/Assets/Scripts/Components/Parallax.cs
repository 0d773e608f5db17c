/*
 * Moves each listed background by a share of how far this object moved since the last frame, so
 * layers at different depths drift at different rates. Start or SetBackground fills the per-layer
 * scales. LateUpdate then applies the shift after other updates and records the new position as
 * the reference for the next frame.
 */
using Components;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class Parallax : MonoBehaviour
    {
        public Transform[] Backgrounds;
        /// <summary>
        /// Holds one entry per background, equal to minus its z, and is fixed when InitParalax
        /// runs. A later change to a layer's z is not picked up until InitParalax runs again.
        /// </summary>
        private float[] _parallaxScales;
        private Vector3 _prevCameraPosition;

        [Header("Parallax Options")]
        [Space]
        [SerializeField]
        private float _xSmoothing = 10f;

        [SerializeField]
        private float _ySmoothing = 10f;

        [SerializeField]
        private bool _allowYParallaxing = true;

        [SerializeField]
        private bool _allowXParallaxing = true;

        private void Start()
        {
            if (Backgrounds != null)
            {
                InitParalax();
            }
        }

        private void InitParalax()
        {
            _parallaxScales = new float[Backgrounds.Length];
            _prevCameraPosition = transform.position;
            for (int i = 0; i < _parallaxScales.Length; i++)
            {
                _parallaxScales[i] = Backgrounds[i].position.z * -1;
            }
        }

        private void LateUpdate()
        {
            if (Backgrounds == null)
                return;

            for (int i = 0; i < Backgrounds.Length; i++)
            {
                Vector3 _parallaxAmount = _prevCameraPosition - transform.position;
                // Example: z = 5 gives a scale of -5. Moving +1 on x makes the difference -1, so
                // with smoothing 10 the layer moves +0.5 and trails behind at half speed.
                _parallaxAmount.x = _parallaxAmount.x * (_parallaxScales[i] / _xSmoothing);
                _parallaxAmount.y = _parallaxAmount.y * (_parallaxScales[i] / _ySmoothing);

                Backgrounds[i].position = new Vector3(
                    _allowXParallaxing ? Backgrounds[i].position.x+_parallaxAmount.x : Backgrounds[i].position.x,
                    _allowYParallaxing ? Backgrounds[i].position.y+_parallaxAmount.y : Backgrounds[i].position.y,
                    Backgrounds[i].position.z
                    );
            }

            _prevCameraPosition = transform.position;
        }

        public void SetBackground(BackgroundSettings backgroundSettings)
        {
            Backgrounds = backgroundSettings.Sets;
            InitParalax();
        }
    }
}
