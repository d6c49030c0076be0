/*
 * Shows one leaderboard row: Init caches the name and mileage labels under the given object, Show
 * writes an entry's name and score with an "m" suffix, and Clear resets the labels to placeholder
 * text.
 */
using Dalnoro.App.Rank;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DragonBoatSampleRankItem
    {
        UILabel namelabel;
        UILabel mileageLable;
        GameObject gameObject;


        /// <summary>
        /// Reads through gameObject, so it is usable only after Init has stored the row object.
        /// </summary>
        Transform transform
        {
            get { return gameObject.transform; }
        }

        public void Init(GameObject go)
        {
            this.gameObject = go;
            namelabel = transform.Find("NameLabel").GetComponent<UILabel>();
            mileageLable = transform.Find("MileageLabel").GetComponent<UILabel>();
        }

        public void Show(RankInfo info)
        {
            // A null entry falls back to the placeholder row.
            if (info != null) {
                namelabel.text = info.name;
                mileageLable.text = string.Format(LangDefined.GetText("{0}m"), info.score);
            } else {
                Clear();
            }
        }

        public void Clear()
        {
            namelabel.text = "----";
            mileageLable.text = "0m";
        }
    }
}
