// Stand-in for UnityEngine.Camera: an orthographic camera that renders nothing; maps between world and screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Unity's default orthographic half-height, in world units.
        private const float OrthographicSize = 5f;

        /// <summary>
        /// This is always the full screen width, whereas Unity's pixelWidth follows the camera's
        /// viewport rect.
        /// </summary>
        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public float aspect
        {
            get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            return new Vector3(
                (local.x / (OrthographicSize * aspect) + 1f) * 0.5f * pixelWidth,
                (local.y / OrthographicSize + 1f) * 0.5f * pixelHeight,
                local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3(
                (position.x / pixelWidth * 2f - 1f) * OrthographicSize * aspect,
                (position.y / pixelHeight * 2f - 1f) * OrthographicSize,
                position.z);
            return transform.TransformPoint(local);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
        }
    }
}
