/*
 * Wraps one resource row: a main label, an optional extra label and an icon, all found under the
 * given transform. The constructor looks up the three children once, and after that Show and
 * SetIcon only write to them, so the same row can be refilled on every refresh.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.UI;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class ShowResouceGroup
    {
        public Transform transform;
        private UILabel numlabel;
        private UILabel exNumlabel;
        private IconLoad outPutTexture;
        public void Init(Transform transform)
        {
            this.transform = transform;
            numlabel = transform.Find("outPutLabel").GetComponent<UILabel>();
            exNumlabel = transform.Find("outPutLabelEx").GetComponent<UILabel>();
            outPutTexture = transform.Find("outPutTexture").AddComponent<IconLoad>();
            
        }

        public void SetIcon(uint itemId)
        {
            outPutTexture.Init("Icon/Prop", itemId);
        }

        public ShowResouceGroup(Transform transform)
        {
            Init(transform);
        }


        /// <summary>
        /// The extra label is hidden when exvalue is null or empty, so callers pass null to show a
        /// row with no upgrade bonus.
        /// </summary>
        public void Show(string value1, string exvalue)
        {
            numlabel.text = value1;
            exNumlabel.gameObject.SetActive(!string.IsNullOrEmpty(exvalue));
            if (!string.IsNullOrEmpty(exvalue))
            {
                exNumlabel.text =exvalue;
            }
            
        }
    }
}
