/*
 * Runs a timed tile-matching game on a grid of cellX by cellY card ids, where 0 marks an empty
 * cell. Init loads the tuning values and allocates the grids, Start deals a board and subscribes
 * OnTime to the per-second tick, and End unsubscribes and raises OnEndGame. Eliminate clears two
 * equal cards when CalStarSeekRoad finds a route through empty cells with at most two turns. A
 * failed match or a Refresh costs refreshCost seconds. After every deal or reshuffle, ReviseMap
 * uses FindLinkedPoint to make sure one randomly chosen card next to an empty cell has a same-id
 * card among the cells it can reach.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.Hotfix;


namespace  Dalnoro.App.Activity
{
    public class ActivityLinkGameHandler
    {
        /// <summary>
        /// Game length in seconds; OnTime, failed matches and Refresh all advance time toward it.
        /// </summary>
        public int maxTime { get; private set; }
        public int cellX { get; private set; }
        public int cellY { get; private set; }
        public int unitScore { get; private set; }
        /// <summary>
        /// Seconds added to time by Refresh and by a failed Eliminate, not a score cost.
        /// </summary>
        public int refreshCost { get; private set; }
        /// <summary>
        /// Points per second left on the clock, awarded once when the board is cleared.
        /// </summary>
        public int timeScore { get; private set; }
        public bool isPlaying { get; private set; }
        public int time { get; private set; }
        public int score { get; private set; }
        /// <summary>
        /// Raised from End, whether the clock ran out or the last pair was cleared.
        /// </summary>
        public System.Action OnEndGame;
        /// <summary>
        /// Column indexes (_passX) and row indexes (_passY) that CreateMap leaves empty; the cell
        /// count in CreateMap expects distinct, in-range entries.
        /// </summary>
        private int[] _passX;
        private int[] _passY;
        /// <summary>
        /// Pool of card ids that CreateMap draws pairs from; ids need to be non-zero because 0
        /// means empty.
        /// </summary>
        private uint[] _cardIds;
        /// <summary>
        /// Cards still on the board; when it reaches 0, Eliminate adds the time bonus and ends the
        /// game.
        /// </summary>
        private int _remainCount;
        /// <summary>
        /// Grid stored column-first: _map[x].road[y] is the card at column x, row y, and 0 when
        /// empty.
        /// </summary>
        private List<LinkSingleRoad> _map = new List<LinkSingleRoad>();
        /// <summary>
        /// Same shape as _map, reused by FindLinkedPoint to hold the fewest turns seen per cell,
        /// with uint.MaxValue meaning not reached.
        /// </summary>
        private List<LinkSingleRoad> _passedRecord = new List<LinkSingleRoad>();
        /// <summary>
        /// Returns 0 for coordinates outside the grid, the same value as an empty cell, so callers
        /// need no separate bounds check.
        /// </summary>
        public uint GetCard(int x, int y)
        {
            if (x >= 0 && x < cellX && y >= 0 && y < cellY && _map != null)
                return _map[x].road[y];
            return 0;
        }
        /// <summary>
        /// Needs to run before Start: it reloads the configuration and rebuilds both grids at the
        /// configured size, discarding any previous board.
        /// </summary>
        public void Init()
        {
            isPlaying = false;
            maxTime = HotProjectDefined.linkGameTime;
            cellX = HotProjectDefined.linkGameCellX;
            cellY = HotProjectDefined.linkGameCellY;
            unitScore = HotProjectDefined.linkGameUnitScore;
            refreshCost = HotProjectDefined.linkGameRefreshCost;
            timeScore = HotProjectDefined.linkTimeScore;
            _passX = HotProjectDefined.linkGamePassX;
            _passY = HotProjectDefined.linkGamePassY;
            _cardIds = HotProjectDefined.linkGameCard;
            _map.Clear();
            _passedRecord.Clear();
            for (int i = 0; i < cellX; ++i)
            {
                _map.Add(new LinkSingleRoad());
                _map[i].road = new uint[cellY];
                _passedRecord.Add(new LinkSingleRoad());
                _passedRecord[i].road = new uint[cellY];
            }
        }
        /// <summary>
        /// Zeroes score and time, deals a new board and begins counting seconds until End removes
        /// the subscription.
        /// </summary>
        public void Start()
        {
            isPlaying = true;
            score = 0;
            time = 0;
            CreateMap();
            Tick.AddSecondsInvoke(OnTime);
        }
        public void End()
        {
            isPlaying = false;
            Tick.RemoveSecondsInvoke(OnTime);
            DispatchEndGame();
        }
        /// <summary>
        /// Per-second callback; ends the game once elapsed time reaches maxTime.
        /// </summary>
        private void OnTime()
        {
            time += 1;
            if (time >= maxTime)
            {
                End();
                return;
            }
        }
        /// <summary>
        /// Tries to match cell (fX,fY) with (sX,sY) and returns the connecting path from the first
        /// cell to the second, or null. Out-of-range input and a pair of empty cells return null at
        /// no cost. Any other failure adds refreshCost to time and may end the game: different
        /// cards, one empty cell, or no route.
        /// </summary>
        public List<LinkSeekPoint> Eliminate(int fX, int fY, int sX, int sY)
        {
            if (fX < 0 || fX >= cellX || fY < 0 || fY >= cellY
                || sX < 0 || sX >= cellX || sY < 0 || sY >= cellY)
                return null;
            if (_map[fX].road[fY] == 0 && _map[sX].road[sY] == 0)
                return null;
            // Only equal ids are searched; the path list stays empty when CalStarSeekRoad finds no
            // route.
            if (_map[fX].road[fY] == _map[sX].road[sY])
            {
                List<LinkSeekPoint> road = new List<LinkSeekPoint>();
                CalStarSeekRoad(fX, fY, sX, sY, road);
                if (road.Count > 0)
                {
                    _map[fX].road[fY] = 0;
                    _map[sX].road[sY] = 0;
                    score += unitScore;
                    // Clearing the last pair adds the bonus before ending: with maxTime 120, time
                    // 90 and timeScore 2 that is 60 extra points.
                    _remainCount -= 2;
                    if (_remainCount <= 0)
                    {
                        score += (maxTime - time) * timeScore;
                        End();
                    }
                    return road;
                }
            }
            time += refreshCost;
            if (time >= maxTime)
                End();
            return null;
        }
        /// <summary>
        /// Reshuffles only when more than refreshCost seconds remain, so a refresh never reaches
        /// maxTime by itself; otherwise it returns false and changes nothing. Example: maxTime 120,
        /// time 110 and refreshCost 10 leave exactly 10 seconds, which is refused.
        /// </summary>
        public bool Refresh()
        {
            if (maxTime - time > refreshCost)
            {
                RefreshMap();
                time += refreshCost;
                return true;
            }
            return false;
        }
        private void CreateMap()
        {
            // Cells whose column is listed in _passX or whose row is listed in _passY stay empty,
            // so the playable count is inclusion-exclusion: 8x6 with one pass column and two pass
            // rows gives 48 - 6 - 16 + 2 = 28. The pair fill below assumes this count is even.
            _remainCount = cellX * cellY - cellY * _passX.Length - cellX * _passY.Length + _passX.Length * _passY.Length;
            // Fills tempRoad two at a time with the same randomly picked id, so every id is dealt
            // an even number of times.
            uint[] tempRoad = new uint[_remainCount];
            for (int i = 0; i < _remainCount; i += 2)
            {
                int rand = UnityEngine.Random.Range(0, _cardIds.Length);
                uint cardId = _cardIds[rand];
                tempRoad[i] = cardId;
                tempRoad[i + 1] = cardId;
            }
            // Collects the usable column indexes in ascending order; the row loop below does the
            // same against _passY.
            int[] tempX = new int[cellX - _passX.Length];
            int index = 0;
            for (int t = 0; t < cellX; ++t)
            {
                bool canUse = true;
                for (int p = 0; p < _passX.Length; ++p)
                {
                    if (t == _passX[p])
                    {
                        canUse = false;
                        break;
                    }
                }
                if (canUse)
                {
                    tempX[index] = t;
                    index++;
                }
            }
            int[] tempY = new int[cellY - _passY.Length];
            index = 0;
            for (int t = 0; t < cellY; ++t)
            {
                bool canUse = true;
                for (int p = 0; p < _passY.Length; ++p)
                {
                    if (t == _passY[p])
                    {
                        canUse = false;
                        break;
                    }
                }
                if (canUse)
                {
                    tempY[index] = t;
                    index++;
                }
            }
            // Deals the cards without replacement: pick a random slot among the first index
            // entries, copy it to the cell, move the last live entry into that slot and shrink.
            // With 28 cards the first cell draws from 28 slots and the last from 1, so each card
            // lands exactly once.
            index = _remainCount;
            for (int i = 0; i < tempX.Length; ++i)
            {
                for (int j = 0; j < tempY.Length; ++j)
                {
                    int rand = UnityEngine.Random.Range(0, index);
                    _map[tempX[i]].road[tempY[j]] = tempRoad[rand];
                    tempRoad[rand] = tempRoad[index - 1];
                    index--;
                }
            }
            ReviseMap();
        }
        /// <summary>
        /// Collects every card still on the board, then redeals them into the same occupied cells
        /// with the draw used by CreateMap. Empty cells stay empty and the set of ids is unchanged.
        /// </summary>
        private void RefreshMap()
        {
            List<uint> tempRoad = new List<uint>();
            for (int x = 0; x < cellX; ++x)
            {
                for (int y = 0; y < cellY; ++y)
                {
                    if (_map[x].road[y] > 0)
                        tempRoad.Add(_map[x].road[y]);
                }
            }
            int index = tempRoad.Count;
            for (int x = 0; x < cellX; ++x)
            {
                for (int y = 0; y < cellY; ++y)
                {
                    if (_map[x].road[y] > 0)
                    {
                        int rand = UnityEngine.Random.Range(0, index);
                        _map[x].road[y] = tempRoad[rand];
                        tempRoad[rand] = tempRoad[index - 1];
                        index--;
                    }
                }
            }
            ReviseMap();
        }
        /// <summary>
        /// Reports whether a card cell has an empty neighbour, probing x+1, x-1, y+1 and y-1 in
        /// turn; ReviseMap picks its starting cell among these.
        /// </summary>
        private bool IsBorderPoint(int x, int y)
        {
            if (x < 0 || x >= cellX || y < 0 || y >= cellY)
                return false;
            if (_map[x].road[y] == 0)
                return false;
            // x and y are shifted in place to visit each neighbour, and x is restored before the y
            // probes.
            x += 1;
            if (x < cellX && _map[x].road[y] == 0)
                return true;
            x -= 2;
            if (x > 0 && _map[x].road[y] == 0)
                return true;
            x += 1;
            y += 1;
            if (y < cellY && _map[x].road[y] == 0)
                return true;
            y -= 2;
            if (y > 0 && _map[x].road[y] == 0)
                return true;
            return false;
        }
        /// <summary>
        /// Breadth-first search from a card cell through empty cells. It returns each card cell
        /// reachable by a line with at most two turns, each listed once. firstRound is the work
        /// queue, and the turn counts kept in _passedRecord stop cells from being revisited with
        /// more turns.
        /// </summary>
        private List<LinkSeekPoint> FindLinkedPoint(int x, int y)
        {
            if (x < 0 || x >= cellX || y < 0 || y >= cellY)
                return null;
            if (_map[x].road[y] == 0)
                return null;
            List<LinkSeekPoint> linkedPoints = new List<LinkSeekPoint>();
            List<LinkSeekPoint> gropingRound = new List<LinkSeekPoint>();
            List<LinkSeekPoint> firstRound = new List<LinkSeekPoint>();
            // Resets every cell to uint.MaxValue, meaning not reached, since the grid is shared
            // between calls.
            for (int i = 0; i < cellX; ++i)
            {
                for (int j = 0; j < cellY; ++j)
                {
                    _passedRecord[i].road[j] = uint.MaxValue;
                }
            }
            LinkSeekPoint c = new LinkSeekPoint();
            c.x = x;
            c.y = y;
            c.lastPoint = null;
            firstRound.Add(c);
            while (firstRound.Count > 0)
            {
                gropingRound.Add(firstRound[0]);
                LinkSeekPoint cur = firstRound[0];
                firstRound.RemoveAt(0);
                int tempX = cur.x;
                int tempY = cur.y;
                // A point that already used both turns may only continue straight: the next cell
                // is cur plus the step from its parent, e.g. parent (2,5) and cur (3,5) give
                // (4,5).
                if (cur.turnCount == 2)
                {
                    tempX = cur.x + (cur.x - cur.lastPoint.x);
                    tempY = cur.y + (cur.y - cur.lastPoint.y);
                    if (tempX >= 0 && tempX < cellX && tempY >= 0 && tempY < cellY)
                        FindAndRoadRecord(tempX, tempY, firstRound, cur, linkedPoints);
                }
                else
                {
                    // Otherwise the four neighbours are tried; FindAndRoadRecord skips the parent
                    // and counts any turn.
                    tempX += 1;
                    if (tempX < cellX)
                        FindAndRoadRecord(tempX, tempY, firstRound, cur, linkedPoints);
                    tempX -= 2;
                    if (tempX >= 0)
                        FindAndRoadRecord(tempX, tempY, firstRound, cur, linkedPoints);
                    tempX += 1;
                    tempY += 1;
                    if (tempY < cellY)
                        FindAndRoadRecord(tempX, tempY, firstRound, cur, linkedPoints);
                    tempY -= 2;
                    if (tempY >= 0)
                        FindAndRoadRecord(tempX, tempY, firstRound, cur, linkedPoints);
                }
            }
            return linkedPoints;
        }
        /// <summary>
        /// Evaluates stepping from curPoint to (x,y). A turn is counted when (x,y) differs from
        /// curPoint's parent in both coordinates, as with parent (3,3), cur (4,3) and next (4,4).
        /// Card cells end a path and go into points; empty cells are queued on gropingRound for
        /// further search.
        /// </summary>
        private void FindAndRoadRecord(int x, int y, List<LinkSeekPoint> gropingRound, LinkSeekPoint curPoint, List<LinkSeekPoint> points)
        {
            if (curPoint.lastPoint != null && x == curPoint.lastPoint.x && y == curPoint.lastPoint.y)
                return;
            uint temp = curPoint.turnCount;
            if (curPoint.lastPoint != null)
            {
                if (x != curPoint.lastPoint.x && y != curPoint.lastPoint.y)
                    temp++;
            }
            if (_map[x].road[y] > 0)
            {
                // A card is recorded only with at most two turns and when it improves on its best
                // turn count; the uint.MaxValue test keeps it from entering points twice.
                if (temp <= 2 && _passedRecord[x].road[y] > temp)
                {
                    LinkSeekPoint c = new LinkSeekPoint();
                    c.x = x;
                    c.y = y;
                    c.lastPoint = curPoint;
                    c.turnCount = temp;
                    if (_passedRecord[x].road[y] == uint.MaxValue)
                        points.Add(c);
                    _passedRecord[x].road[y] = temp;
                }
            }
            else if (temp <= 2 && _passedRecord[x].road[y] >= temp)
            {
                // Empty cells are queued again when reached with the same or fewer turns, since an
                // equal-turn arrival from another direction can go straight where the earlier one
                // would have to turn.
                LinkSeekPoint c = new LinkSeekPoint();
                c.x = x;
                c.y = y;
                c.lastPoint = curPoint;
                c.turnCount = temp;
                gropingRound.Add(c);
                _passedRecord[x].road[y] = temp;
            }
        }
        /// <summary>
        /// Stores every card cell with an empty neighbour as flat x,y pairs in tempX, picks one
        /// pair at random and asks FindLinkedPoint which cards it can reach. If none of them has
        /// the same id, a random reachable card is swapped with a same-id card elsewhere, which
        /// gives the chosen cell a reachable partner.
        /// </summary>
        private void ReviseMap()
        {
            List<int> tempX = new List<int>();
            for (int x = 0; x < cellX; ++x)
            {
                for (int y = 0; y < cellY; ++y)
                {
                    if (IsBorderPoint(x, y))
                    {
                        tempX.Add(x);
                        tempX.Add(y);
                    }
                }
            }
            if (tempX.Count > 0)
            {
                int rand = UnityEngine.Random.Range(0, tempX.Count / 2);
                int tempCurX = tempX[rand * 2];
                int tempCurY = tempX[rand * 2 + 1];
                var points = FindLinkedPoint(tempCurX, tempCurY);
                bool revise = true;
                // A reachable card with the same id means a move already exists, and the board is
                // left as it is.
                for (int i = 0; i < points.Count; i++)
                {
                    if (_map[points[i].x].road[points[i].y] == _map[tempCurX].road[tempCurY])
                    {
                        revise = false;
                        break;
                    }
                }
                if (revise)
                {
                    rand = UnityEngine.Random.Range(0, points.Count);
                    LinkSeekPoint temp = points[rand];
                    uint card = _map[tempCurX].road[tempCurY];
                    // The break leaves only the inner row loop, so the scan goes on to later
                    // columns after a swap.
                    for (int x = 0; x < cellX; ++x)
                    {
                        for (int y = 0; y < cellY; ++y)
                        {
                            if (_map[x].road[y] == card)
                            {
                                if (x == tempCurX && y == tempCurY)
                                    continue;
                                _map[x].road[y] = _map[temp.x].road[temp.y];
                                _map[temp.x].road[temp.y] = card;
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A* search from (x,y) to the target through empty cells; linkNoGoingList is the open list
        /// and linkGoingList the closed list. A neighbour equal to the target is accepted even
        /// though it holds a card, provided its cost g is under 3000. On success road is filled
        /// from start to target; otherwise it is left as passed in.
        /// </summary>
        private void CalStarSeekRoad(int x, int y, int targetX, int targetY, List<LinkSeekPoint> road)
        {
            List<LinkSeekPointAStar> linkNoGoingList = new List<LinkSeekPointAStar>();
            List<LinkSeekPointAStar> linkGoingList = new List<LinkSeekPointAStar>();
            var tempP = CreateLinkSeekPointAStar(x, y, null, targetX, targetY);
            LinkSeekPoint endP = null;
            linkNoGoingList.Add(tempP);
            // Each round expands the open point with the smallest f, taking the first one on ties.
            while (linkNoGoingList.Count > 0)
            {
                LinkSeekPointAStar minF = null;
                for (int i = 0; i < linkNoGoingList.Count; i++)
                {
                    if (minF == null || minF.f > linkNoGoingList[i].f)
                        minF = linkNoGoingList[i];
                }
                linkGoingList.Add(minF);
                linkNoGoingList.Remove(minF);
                x = minF.x;
                y = minF.y;
                int tempX, tempY;
                tempX = x - 1;
                if (tempX >= 0)
                {
                    var temp = CreateLinkSeekPointAStar(tempX, y, minF, targetX, targetY);
                    if (GetPointItem(linkGoingList, temp, minF) == null)
                    {
                        // Each step costs 1 and each turn 1001, so g < 3000 admits two turns (2002
                        // plus steps) but not three (3003 or more).
                        if (temp.x == targetX && temp.y == targetY && temp.g < 3000)
                        {
                            endP = temp;
                            break;
                        }
                        else if (_map[tempX].road[y] == 0)
                            AddPointItem(linkNoGoingList, temp);
                    }
                }
                tempX = x + 1;
                if (tempX < cellX)
                {
                    var temp = CreateLinkSeekPointAStar(tempX, y, minF, targetX, targetY);
                    if (GetPointItem(linkGoingList, temp, minF) == null)
                    {
                        if (temp.x == targetX && temp.y == targetY && temp.g < 3000)
                        {
                            endP = temp;
                            break;
                        }
                        else if (_map[tempX].road[y] == 0)
                            AddPointItem(linkNoGoingList, temp);
                    }
                }
                tempX = x;
                tempY = y - 1;
                if (tempY >= 0)
                {
                    var temp = CreateLinkSeekPointAStar(tempX, tempY, minF, targetX, targetY);
                    if (GetPointItem(linkGoingList, temp, minF) == null)
                    {
                        if (temp.x == targetX && temp.y == targetY && temp.g < 3000)
                        {
                            endP = temp;
                            break;
                        }
                        else if (_map[tempX].road[tempY] == 0)
                            AddPointItem(linkNoGoingList, temp);
                    }
                }
                tempY = y + 1;
                if (tempY < cellY)
                {
                    var temp = CreateLinkSeekPointAStar(tempX, tempY, minF, targetX, targetY);
                    if (GetPointItem(linkGoingList, temp, minF) == null)
                    {
                        if (temp.x == targetX && temp.y == targetY && temp.g < 3000)
                        {
                            endP = temp;
                            break;
                        }
                        else if (_map[tempX].road[tempY] == 0)
                            AddPointItem(linkNoGoingList, temp);
                    }
                }
            }
            // Walks the lastPoint links from the target back to the start, then reverses the list
            // in place so road begins at the first cell.
            if (endP != null)
            {
                road.Clear();
                while (endP != null)
                {
                    road.Add(endP);
                    endP = endP.lastPoint;
                }
                for (int i = 0; i < road.Count / 2; ++i)
                {
                    var c = road[i];
                    road[i] = road[road.Count - 1 - i];
                    road[road.Count - 1 - i] = c;
                }
            }
        }
        /// <summary>
        /// Builds a search node. g is the parent's g plus 1, or plus 1001 when the grandparent
        /// differs from the new cell in both coordinates, which is a turn. h is the Manhattan
        /// distance, plus 1000 when the cell shares neither row nor column with the target, since
        /// one more turn is then needed. Example: grandparent (1,3), parent (2,3) and new cell
        /// (2,4) form a turn, so g rises by 1001.
        /// </summary>
        private LinkSeekPointAStar CreateLinkSeekPointAStar(int x, int y, LinkSeekPointAStar lastPoint, int targetX, int targetY)
        {
            int tempG = lastPoint != null ? lastPoint.g : 0;
            int addG = (lastPoint != null && lastPoint.lastPoint != null && lastPoint.lastPoint.x != x && lastPoint.lastPoint.y != y)
                ? 1001 : 1;
            LinkSeekPointAStar temp = new LinkSeekPointAStar();
            temp.x = x;
            temp.y = y;
            temp.g = tempG + addG;
            temp.h = System.Math.Abs(x - targetX) + System.Math.Abs(y - targetY);
            bool asTarget = (x != targetX && y != targetY);
            temp.h = asTarget ? (1000 + temp.h) : temp.h;
            temp.f = temp.g + temp.h;
            temp.lastPoint = lastPoint;
            return temp;
        }
        /// <summary>
        /// Finds a node in list at p's coordinates. When last is given and the found node has a
        /// parent, it matches only if it costs no more than p and came from last's cell at no
        /// greater cost. Without last, the first node at those coordinates is returned.
        /// </summary>
        private LinkSeekPointAStar GetPointItem(List<LinkSeekPointAStar> list, LinkSeekPointAStar p, LinkSeekPointAStar last = null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].x == p.x && list[i].y == p.y)
                {
                    if (last != null && list[i].lastPoint != null)
                    {
                        var lp = list[i].lastPoint as LinkSeekPointAStar;
                        if (list[i].g <= p.g && lp.x == last.x && lp.y == last.y && lp.g <= last.g)
                            return list[i];
                    }
                    else
                        return list[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Keeps the cheapest arrivals per cell in the open list. A costlier existing node is
        /// replaced, an equal one stays alongside p since the two may arrive from different
        /// directions, and p is dropped when the existing node is cheaper.
        /// </summary>
        private void AddPointItem(List<LinkSeekPointAStar> list, LinkSeekPointAStar p)
        {
            var temp = GetPointItem(list, p);
            if (temp != null)
            {
                if (temp.g > p.g)
                {
                    list.Remove(temp);
                    list.Add(p);
                }
                else if (temp.g == p.g)
                {
                    list.Add(p);
                }
            }
            else
            {
                list.Add(p);
            }
        }
        /// <summary>
        /// Raises OnEndGame only when a handler is attached.
        /// </summary>
        private void DispatchEndGame()
        {
            if (OnEndGame != null)
                OnEndGame();
        }
    }
}
