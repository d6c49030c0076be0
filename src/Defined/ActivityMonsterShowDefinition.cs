/*
 * Holds a reward or kill preview as three '|'-separated strings (ids, titles, descriptions) and
 * parses them lazily into arrays the first time any property or GetMax is used. After parsing, the
 * raw strings are set to null, so only the arrays remain readable.
 */
using System;

namespace Dalnoro.Defined
{
    public class ActivityMonsterShowDefinition
    {
        public string showStr;
        public string showTitlStr;
        public string showDesStr;

        private uint[] _show;
        private string[] _showTitle;
        private string[] _showDes;

        public uint[] show { get { CheckAnalysis(); return _show; } }

        public string[] showTitle { get { CheckAnalysis(); return _showTitle; } }

        public ActivityMonsterShowDefinition(string rewardShow, string rewardShowTittle, string rewardShowDes)
        {
            this.showStr = rewardShow;
            this.showTitlStr = rewardShowTittle;
            this.showDesStr = rewardShowDes;
        }

        public string[] showDes { get { CheckAnalysis(); return _showDes; } }  

        /// <summary>
        /// Returns how many complete id/title/description triples exist. For example, 3 ids, 2
        /// titles and 3 descriptions give 2, and a null array in any position gives 0.
        /// </summary>
        public int GetMax()
        {
            CheckAnalysis();
            if (_show != null && _showTitle != null && _showDes != null)
            {
                return Math.Min(_show.Length, Math.Min(_showTitle.Length, _showDes.Length));
            }

            return 0;
        }

        /// <summary>
        /// Parsing runs only while _show is still null. The three source strings are cleared after
        /// they are read.
        /// </summary>
        private void CheckAnalysis()
        {
            if (_show == null)
            {
                _show = showStr.ToUintArray('|');
                _showTitle = showTitlStr.ToStringArray('|');
                _showDes = showDesStr.ToStringArray('|');
                showStr = null;
                showTitlStr = null;
                showDesStr = null;
            }
        }
    }
}
