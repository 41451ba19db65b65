/*
 * Finds a route across the tile map from one tower to another for a player, moving only in
 * straight runs along road tiles that end at a tower. FindPath reads the shared map from
 * GameplayStorage, and a fresh Pathfinder runs a recursive depth-first search. The search may
 * continue only from the target or from towers the player owns, and it records in a grid the
 * fewest steps seen at each tower so that worse arrivals are pruned. The result is the list of
 * tower tiles visited after the start, as Vector3 positions. FindTower uses FindPath to pick the
 * nearest enemy tower that can actually be reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Telsafen.Kepler.Client.Storage;

namespace Telsafen.Kepler.Client.Paths
{
    public class Pathfinder
    {
        /// <summary>
        /// Only the four axis-aligned neighbours, so runs never turn or move diagonally between
        /// towers.
        /// </summary>
        private static readonly TileCoordinates[] searchDirections = new TileCoordinates[]{
            new TileCoordinates(-1, 0),
            new TileCoordinates(1, 0),
            new TileCoordinates(0, -1),
            new TileCoordinates(0, 1)
        };

        private Tower[,] mapTowers;
        private Player player;
        private int mapWidth;
        private int mapHeight;
        private byte[,] tiles;
        private TileCoordinates start;
        private TileCoordinates target;
        private int recursiveDepth;
        /// <summary>
        /// Best step count found so far for reaching each tile, with 0 meaning not reached yet; the
        /// start is seeded with 1 so that no run can re-enter it.
        /// </summary>
        private int[,] searched;
        /// <summary>
        /// Sum of the absolute X and Z differences. Each step moves one tile along one axis, so no
        /// route can be shorter, and a route of exactly this length is accepted at once.
        /// </summary>
        private int minStepsToTarget;
        private int findPathLoopIterations;

        public static List<Vector3> FindPath(int targetX, int targetZ, int currentX, int currentZ, Player player)
        {
            if (player == null)
            {
                throw new ArgumentNullException("player", "Can't FindPath for null player");
            }
            // With no map loaded the caller gets an empty list, the same result as when no route
            // exists.
            if (GameplayStorage.MapTiles == null)
            {
                return new List<Vector3>();
            }
            return new Pathfinder().findPath(targetX, targetZ, currentX, currentZ, player);
        }

        private List<Vector3> findPath(int targetX, int targetZ, int currentX, int currentZ, Player player)
        {
            if (player == null)
            {
                throw new ArgumentNullException("player", "Can't findPath for null player");
            }
            this.findPathLoopIterations = 0;
            this.tiles = GameplayStorage.MapTiles;
            this.player = player;
            this.mapTowers = GameplayStorage.MapTowers;
            this.mapWidth = GameplayStorage.MapSizeX;
            this.mapHeight = GameplayStorage.MapSizeZ;
            // The grid is sized from MapSizeX and MapSizeZ, so those must match the dimensions of
            // MapTiles and MapTowers, and currentX and currentZ must lie inside them or indexing
            // throws.
            this.searched = new int[this.mapWidth, this.mapHeight];
            this.searched[currentX, currentZ] = 1;
            this.start = new TileCoordinates(currentX, currentZ);
            this.target = new TileCoordinates(targetX, targetZ);
            int deltaX = Mathf.Abs(targetX - currentX);
            int deltaZ = Mathf.Abs(targetZ - currentZ);
            this.minStepsToTarget = deltaX + deltaZ;
            // Example: from (0,0) to (3,0), with roads at (1,0) and (2,0) and a tower at (3,0),
            // the first run reaches the target in 3 steps, which equals minStepsToTarget, so the
            // path is just [(3,0)].
            SearchResult searchResult = this.searchFrom(this.start, new List<TileCoordinates>(), 0);
            List<Vector3> path = new List<Vector3>();
            if (searchResult != null)
            {
                // The path leaves out the start tile, and each entry becomes (x, 0, z).
                foreach (TileCoordinates coordinates in searchResult.path)
                {
                    path.Add(new Vector3(coordinates.x, 0, coordinates.z));
                }
            }
            return path;
        }

        private SearchResult searchFrom(TileCoordinates start, List<TileCoordinates> previousPath, int previousSteps)
        {
            SearchResult result = null;
            List<TileCoordinates> directions = new List<TileCoordinates>(searchDirections);
            // Directions whose neighbouring tile is closer to the target are tried first, so a
            // minimum-length route tends to turn up early and the early return can cut the search
            // short.
            directions.Sort(delegate(TileCoordinates x, TileCoordinates y)
            {
                TileCoordinates xTile = start + x;
                TileCoordinates yTile = start + y;

                int xDistance = TileCoordinates.Distance(xTile, this.target);
                int yDistance = TileCoordinates.Distance(yTile, this.target);

                return xDistance - yDistance;
            });
            foreach (TileCoordinates direction in directions)
            {
                // Counts every tile moved, including the tower tile where the run stops: two road
                // tiles followed by a tower give 3.
                int stepsCount = 1;
                TileCoordinates nextStart = start + direction;
                while (this.isRoad(nextStart))
                {
                    stepsCount++;
                    nextStart.x += direction.x;
                    nextStart.z += direction.z;
                }
                // A run that ends on anything other than a tower, or runs off the map, is a dead
                // end.
                if (this.isTower(nextStart))
                {
                    int steps = previousSteps + stepsCount;
                    // No route can be shorter than minStepsToTarget, so this one is returned
                    // without trying the remaining directions.
                    if (nextStart == this.target && steps == this.minStepsToTarget)
                    {
                        return new SearchResult(new List<TileCoordinates>(previousPath) { nextStart }, steps);
                    }
                    int previousSearchResult = this.searched[nextStart.x, nextStart.z];
                    // A tower is revisited only when this route reaches it in fewer steps than any
                    // earlier one; this pruning keeps the recursion from cycling between towers.
                    if ((previousSearchResult == 0) || (previousSearchResult > steps))
                    {
                        this.searched[nextStart.x, nextStart.z] = steps;
                        Tower nextTower = this.mapTowers[nextStart.x, nextStart.z];
                        // A foreign tower that is not the target ends the branch, and writing 1
                        // means no later route, which always has at least 1 step, can pass the
                        // check above for it again.
                        if (!this.player.Owns(nextTower) && nextStart != this.target)
                        {
                            this.searched[nextStart.x, nextStart.z] = 1;
                        }
                        else
                        {
                            List<TileCoordinates> newPath = new List<TileCoordinates>(previousPath);
                            newPath.Add(nextStart);
                            if (nextStart == this.target)
                            {
                                // The target is kept as a candidate only if it beats the best
                                // route found so far in this call.
                                if (result == null || result.steps > steps)
                                {
                                    result = new SearchResult(newPath, steps);
                                }
                            }
                            SearchResult continuation = this.searchFrom(nextStart, newPath, steps);
                            if (continuation != null)
                            {
                                if (continuation.steps == this.minStepsToTarget)
                                {
                                    return continuation;
                                }
                                // Otherwise the shorter of this branch's result and the earlier
                                // candidates is kept; a null continuation means the branch never
                                // reached the target.
                                if (result == null || result.steps > continuation.steps)
                                {
                                    result = continuation;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        private bool isRoad(TileCoordinates tile)
        {
            if (!this.isValidTile(tile))
            {
                return false;
            }
            // Tiles holding 2 count as road; isTower counts 1 as a tower, and every other value
            // blocks a run.
            return this.tiles[tile.x, tile.z] == 2;
        }

        private bool isTower(TileCoordinates tile)
        {
            if (!this.isValidTile(tile))
            {
                return false;
            }
            return this.tiles[tile.x, tile.z] == 1;
        }

        /// <summary>
        /// Keeps isRoad and isTower from indexing outside the arrays, so runs stop at the map edge.
        /// </summary>
        private bool isValidTile(TileCoordinates tile)
        {
            if ((tile.x < 0) || (tile.z < 0))
            {
                return false;
            }
            if ((tile.x >= this.mapWidth) || (tile.z >= this.mapHeight))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the closest tower owned by neither the player nor a friend that FindPath can
        /// reach from (currentX, currentZ), or null if none is reachable.
        /// </summary>
        public static Tower FindTower(int currentX, int currentZ, Player player, List<Tower> allTowers)
        {
            // Works on a copy so that allTowers is left untouched.
            List<Tower> towers = new List<Tower>(allTowers);
            for (int index = 0; index < towers.Count; index++)
            {
                Tower tower = towers[index];
                if (player.Owns(tower) || player.FriendOwns(tower))
                {
                    towers.RemoveAt(index);
                    // Stepping back after RemoveAt makes sure the element that shifted into this
                    // index is not skipped.
                    index--;
                }
            }
            Vector3 current = new Vector3(currentX, 0, currentZ);
            towers.Sort(delegate(Tower x, Tower y)
            {
                float xDistance = Vector3.Distance(current, x.transform.position);
                float yDistance = Vector3.Distance(current, y.transform.position);
                // The distance difference is rounded, so towers within about half a unit of each
                // other count as equally far and fall through to the tie-breakers: lower
                // TowerLevel first, then fewer units. Example: at distances 4.2 and 4.6 the
                // difference rounds to 0, so a level-1 tower is tried before a level-2 one.
                int distanceRes = Mathf.RoundToInt(xDistance - yDistance);
                if (distanceRes == 0)
                {
                    distanceRes = x.TowerLevel - y.TowerLevel;
                }
                if (distanceRes == 0)
                {
                    distanceRes = x.UnitCount - y.UnitCount;
                }
                return distanceRes;
            });

            Tower result = null;

            foreach (Tower tower in towers)
            {
                // Tower positions are rounded to tile indices. Each call runs a full search, so
                // the cost grows with the number of candidates tried before the first reachable
                // one.
                List<Vector3> path = Pathfinder.FindPath(
                    Mathf.RoundToInt(tower.transform.position.x),
                    Mathf.RoundToInt(tower.transform.position.z), currentX, currentZ, player);
                if (path.Count > 0)
                {
                    result = tower;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Pairs a route with its total step count so that candidate routes can be compared.
        /// </summary>
        private class SearchResult
        {
            public List<TileCoordinates> path;
            public int steps;

            public SearchResult(List<TileCoordinates> path, int steps)
            {
                this.path = path;
                this.steps = steps;
            }
        }
    }
}
