/*
 * Scales the object up once at start so a layout designed for 1280x720 still fills screens of
 * other aspect ratios, and grows the parent's box collider by the same factor.
 */
using UnityEngine;

namespace Assets.Scripts.View
{
    public class UiBackgroundAdjustor : MonoBehaviour
    {
        private const float StandardWidth = 1280f;
        private const float StandardHeight = 720f;

        public bool HasParent = true;
        private float _deviceHeight;
        private float _deviceWidth;

        private void Start()
        {
            _deviceWidth = Screen.width;
            _deviceHeight = Screen.height;
            SetBackgroundSize();
        }

        private void SetBackgroundSize()
        {
            var standarRate = StandardWidth/StandardHeight;
            var deviceRate = _deviceWidth/_deviceHeight;
            var currentRate = transform.localScale.x/transform.localScale.y;

            float rate;
            // rate is always at least 1. For a 2400x1080 screen it is 2.222/1.778 = 1.25, and with
            // a scale of (1,1) the object is scaled by 1.25.
            if (deviceRate < standarRate)
                rate = standarRate/deviceRate;
            else
                rate = deviceRate/standarRate;
            if (rate <= currentRate)
                // 无需调整
                return;

            rate /= currentRate;
            transform.localScale *= rate;

            if (!HasParent)
                return;

            if (transform.parent.GetComponent<BoxCollider>() == null)
                return;
            transform.parent.GetComponent<BoxCollider>().size *= rate;
        }
    }
}
