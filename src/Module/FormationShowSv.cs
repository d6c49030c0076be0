/*
 * Places recycled rows in a loop scroll view whose rows differ in height, as given by
 * FormationShowItem.GetLength. Each override first lets the base Init method bind the data, then
 * moves the first item of the new group next to the first item of the neighbouring group. The gap
 * is the neighbour's length plus gapDis, and the arrange direction flips its sign.
 */
using System.Collections.Generic;
using UnityEngine;
using Qingame.Sproto;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Util;
using Dalnoro.App.Fight;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;

namespace Dalnoro.Module
{
	internal class FormationShowSv:LoopScrollViewInHotfix<FormationShowItem,FormationShowInfo>
	{
        protected override void AddToBack(List<FormationShowItem> backGroupItems, List<FormationShowItem> newGroupItems, int newIndex)
        {
            InitItemBack(newGroupItems, newIndex);

            if (scrollView.movement == UIScrollView.Movement.Vertical)
            {
                FormationShowItem newItem = newGroupItems[0];
                FormationShowItem backItem = backGroupItems[0];
                // Going down by default: with the back row at y 0, length 326 and gapDis 10, the
                // new row goes to y -336. GetLength reads only its argument, so the item it is
                // called on does not matter.
                float height = backItem.GetLength(backItem.Info) + gapDis;
                if (arrangeDirection == ArrangeDirection.Up)
                {
                    // For Up, the same length is negated, so the new row sits above: y +336 in the
                    // example.
                    height = (newItem.GetLength(backItem.Info) + gapDis) * -1;
                }
                newItem.transform.localPosition = new Vector3(0, backItem.transform.localPosition.y - height, 0);
            }
            else
            {
                FormationShowItem newItem = newGroupItems[0];
                FormationShowItem backItem = backGroupItems[0];
                // Horizontal rows go to the right by the back row's length plus the gap; Left
                // mirrors this.
                float width = backItem.GetLength(backItem.Info) + gapDis;
                if (arrangeDirection == ArrangeDirection.Left)
                {
                    width = width * -1;
                }
                newItem.transform.localPosition = new Vector3(backItem.transform.localPosition.x + width, 0, 0);
            }
        }
        protected override void AddToFront(List<FormationShowItem> priorGroupItems, List<FormationShowItem> newGroupItems, int newIndex)
        {
            InitItemFront(newGroupItems, newIndex);

            if (scrollView.movement == UIScrollView.Movement.Vertical)
            {
                FormationShowItem newItm = newGroupItems[0];
                FormationShowItem priorItem = priorGroupItems[0];
                // A row added at the front is offset by its own info's length: formationNumber 1
                // with gapDis 10 gives 160, so y = prior y + 160.
                float newAdd = priorItem.GetLength(newItm.Info) + gapDis;
                if (arrangeDirection == ArrangeDirection.Up)
                {
                    newAdd = newAdd * -1;
                }
                newItm.transform.localPosition = new Vector3(0, priorItem.transform.localPosition.y + newAdd, 0);
            }
            else
            {
                FormationShowItem newItem = newGroupItems[0];
                FormationShowItem priorItem = priorGroupItems[0];
                float newAdd = priorItem.GetLength(newItem.Info) + gapDis;
                if (arrangeDirection == ArrangeDirection.Left)
                {
                    newAdd = newAdd * -1;
                }
                // Horizontally, the front row goes to the left of the prior row, or to the right
                // when the arrangement is Left.
                newItem.transform.localPosition = new Vector3(priorItem.transform.localPosition.x - newAdd, 0, 0);
            }
        }
	}
}
