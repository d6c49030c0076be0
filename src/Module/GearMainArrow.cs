/*
 * Wraps one arrow transform and its child "Line" texture. SetArrow positions the arrow, points it
 * along a direction, sets the line width and tags it with a patrol id, and AddLine lengthens the
 * line.
 */
using UnityEngine;

namespace Dalnoro.Module
{
    public class GearMainArrow
    {
        public Transform tf;
        private UITexture _line;
        public uint patrolId;
        public GearMainArrow(Transform tf)
        {
            this.tf = tf;
            _line = this.tf.Find("Line").GetComponent<UITexture>();
        }

        public void SetArrow(Vector3 vector, Vector3 v, int width, uint patrolId)
        {
            this.patrolId = patrolId;
            tf.localPosition = vector;
            tf.right = v;
            _line.width = width;
        }

        public void AddLine(int width)
        {
            _line.width += width;
        }
    }

}
