/*
 * Places battle units on a tile grid of five rows and a ten-column window that moves with the
 * wave, and steps them toward, away from, or beside a target one tile at a time. Tiles and local
 * positions convert both ways through tile2pos and pos2tile. CENTER_X is never assigned, so it
 * stays 0. Occupancy checks scan both unit lists held by BattleMain's shared instance. SetWave
 * sets the column window that every clamp and bounds check reads, so it must run before units are
 * placed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TileManager
{
    public TileManager g_Instance = new TileManager();

    /// <summary>
    /// TILE_H is negative, so higher rows sit lower in local y: row 2 is at y = -160 + CENTER_Y.
    /// </summary>
    public const int TILE_W = 128;
    public const int TILE_H = -80;
    public const int TILE_PER_LINE = 10;

    const int TILE_Y_MAX = 4;
    static int CENTER_X;
    const int CENTER_Y = -10;

    static int TILE_X_MAX = 10;  //根据波数变化,10*（波数）

    static List<BattleUnit> selfList
    {
        get
        {
            return BattleMain._instance._allPlayerUnitList;
        }
    }
    static List<BattleUnit> enemyList
    {
        get
        {
            return BattleMain._instance._allMonsterUnitList;
        }
    }

    /// <summary>
    /// For wave 3 the clamps allow columns 20 to 29, since they use TILE_X_MAX - 10 up to
    /// TILE_X_MAX - 1.
    /// </summary>
    public static void SetWave(int wave)
    {
        TILE_X_MAX = wave * TILE_PER_LINE;
    }

    /// <summary>
    /// A left-side unit's enemies come from the monster list and its allies from the player list,
    /// and the other way round for right-side units. The nearest unit other than the caller wins.
    /// In an ally search with no other ally, the caller itself is returned, even if it is not in
    /// the list.
    /// </summary>
    public static BattleUnit FindTarget(BattleUnit unit, bool searchEnemy)
    {
        List<BattleUnit> searchList;
        if (unit._battleHero.m_bLeft)
        {
            searchList = searchEnemy ? enemyList : selfList;
        }
        else
        {
            searchList = searchEnemy ? selfList : enemyList;
        }

        if (searchList.Count == 0)
        {
            return null;
        }

        searchList = searchList.ToList();   //浅拷贝,防止多线程下修改后结果不对
        // Vector2.Distance takes the Vector3 positions with z dropped, so depth does not affect
        // who is nearest.
        searchList.Sort((BattleUnit x, BattleUnit y) =>
        {
            var self = unit.transform.localPosition;
            var v1 = x.transform.localPosition;
            var v2 = y.transform.localPosition;
            var dis1 = Vector2.Distance(self, v1);
            var dis2 = Vector2.Distance(self, v2);
            return dis1.CompareTo(dis2);
        });

        BattleUnit target = null;
        target = searchList.FirstOrDefault(x => x != unit);

        //找不到自身,自身已死
        if (!searchEnemy && target == null)
        {
            return unit;
        }

        return target;
    }

    /// <summary>
    /// Each axis steps away from the target, or by a random -1, 0 or 1 when already aligned on it.
    /// The unit keeps stepping, up to ten times, until it reaches a free tile. Example: self (5,2),
    /// target (7,2) gives dx=2, so moveX=-1, while moveY is random.
    /// </summary>
    public static void UpdateTileAwayTarget(BattleUnit self, int tileX, int tileY)
    {
        int preX = self.tileX;
        int preY = self.tileY;
        int dx = tileX - self.tileX;
        int dy = tileY - self.tileY;

        int moveX = 0;
        int moveY = 0;
        int[] rndTile3 = new int[3] { -1, 0, 1 };

        if (dx != 0)
        {
            moveX = dx > 0 ? -1 : 1;
        }
        else
        {
            moveX = rndTile3[Random.Range(0, 3)];
        }

        if (dy != 0)
        {
            moveY = dy > 0 ? -1 : 1;
        }
        else
        {
            moveY = rndTile3[Random.Range(0, 3)];
        }

        ClampTile(self);

        int times = TILE_PER_LINE;
        do
        {
            self.tileX += moveX;
            self.tileY += moveY;
            ClampTile(self);
            times--;
        } while (times > 0 && !ValidTile(self, self.tileX, self.tileY));

        //偏移x失败,触发随机方案,随便走几步
        if (preX == self.tileX && preY == self.tileY)
        {
            // The fallback moves two tiles on each axis where dx or dy is non-zero, in the sign of
            // that difference, and checks only the grid bounds, not occupancy.
            if (dx != 0)
            {
                self.tileX += dx > 0 ? 2 : -2;
            }
            if (dy != 0)
            {
                self.tileY += dy > 0 ? 2 : -2;
            }
            ClampTile(self);
        }
    }

    /// <summary>
    /// The unit moves one tile along the axis with the larger gap. On a tie it moves diagonally.
    /// Example: dx=3, dy=-1 gives x+1. When dx=dy=0 the tie branch moves to (x-1, y-1) before
    /// clamping.
    /// </summary>
    public static void UpdateTileToTarget(BattleUnit self, int tileX, int tileY)
    {
        int dx = tileX - self.tileX;
        int dy = tileY - self.tileY;

        if (Mathf.Abs(dx) > Mathf.Abs(dy))
        {
            self.tileX += (dx > 0 ? 1 : -1);
        }
        else if (Mathf.Abs(dx) < Mathf.Abs(dy))
        {
            self.tileY += (dy > 0 ? 1 : -1);
        }
        else
        {
            self.tileX += (dx > 0 ? 1 : -1);
            self.tileY += (dy > 0 ? 1 : -1);
        }

        ClampTile(self);
    }

    public static void UpdateTileToTarget(BattleUnit self, BattleUnit target)
    {
        UpdateTileToTarget(self, target.tileX, target.tileY);
    }

    /// <summary>
    /// Returns false without moving if the current tile is already free. Otherwise it walks from
    /// the unit toward the target along the dominant axis. When the other axis is aligned it tries
    /// the three neighbouring lines, otherwise every line between the two units, and it takes the
    /// first tile CheckAndSetTile accepts. Example: self (3,1), target (6,1) tries columns 3 to 6
    /// with rows 0, 1 and 2.
    /// </summary>
    public static bool UpdateToValidTile(BattleUnit self, BattleUnit target)
    {
        if (ValidTile(self, self.tileX, self.tileY))
        {
            return false;
        }

        int dx = target.tileX - self.tileX;
        int dy = target.tileY - self.tileY;

        int absdx = Mathf.Abs(dx);
        int absdy = Mathf.Abs(dy);

        if (absdx >= absdy)
        {
            int stepx = dx > 0 ? 1 : -1;
            // Ending at target + step makes the target's own column part of the scan.
            for (int x = self.tileX; x != target.tileX + stepx; x += stepx)
            {
                if (dy == 0)
                {
                    for (int ry = -1; ry <= 1; ry++)
                    {
                        if (CheckAndSetTile(self, x, self.tileY + ry))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    int stepy = dy > 0 ? 1 : -1;
                    for (int y = self.tileY; y != target.tileY + stepy; y += stepy)
                    {
                        if (CheckAndSetTile(self, x, y))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        else  //absdx < absdy
        {
            int stepy = dy > 0 ? 1 : -1;
            for (int y = self.tileY; y != target.tileY + stepy; y += stepy)
            {
                if (dx == 0)
                {
                    for (int rx = -1; rx <= 1; rx++)
                    {
                        if (CheckAndSetTile(self, self.tileX + rx, y))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    int stepx = dx > 0 ? 1 : -1;
                    for (int x = self.tileX; x != target.tileX + stepx; x += stepx)
                    {
                        if (CheckAndSetTile(self, x, y))
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Candidates are rejected if they are the unit's current tile, occupied, or outside the
    /// current column window. An accepted tile is written to the unit and then clamped.
    /// </summary>
    static bool CheckAndSetTile(BattleUnit self, int tileX, int tileY)
    {
        if (self.tileX == tileX && self.tileY == tileY)
        {
            return false;
        }

        // ValidTile's column bound is 0 to TILE_X_MAX, so these extra bounds keep candidates
        // inside the current wave's window.
        bool ret = ValidTile(self, tileX, tileY) && tileX >= TILE_X_MAX - TILE_PER_LINE && tileX <= TILE_X_MAX - 1;
        if (ret)
        {
            self.tileX = tileX;
            self.tileY = tileY;

            ClampTile(self);

            if (self.tileX != tileX && self.tileY != tileY)
            {
                return false;
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// A tile counts as free when it is inside the grid bounds and no other unit in either list
    /// stands on it. The unit itself is skipped, so its own tile counts as free to it.
    /// </summary>
    public static bool ValidTile(BattleUnit self, int tileX, int tileY)
    {
        if (tileX < 0 || tileX > TILE_X_MAX || tileY < 0 || tileY > TILE_Y_MAX)
        {
            return false;
        }

        foreach (BattleUnit u in selfList)
        {
            if (u == self)
            {
                continue;
            }
            //堆叠了
            if (u.tileX == tileX && u.tileY == tileY)
            {
                return false;
            }
        }
        foreach (BattleUnit u in enemyList)
        {
            if (u == self)
            {
                continue;
            }
            //堆叠了
            if (u.tileX == tileX && u.tileY == tileY)
            {
                return false;
            }
        }

        return true;
    }

    public static Vector2 tile2pos(int tileX, int tileY)
    {
        // Integer Random.Range excludes its upper bound, so the vertical jitter is -5 to 4.
        int offset = Random.Range(-5, 5);
        return new Vector2(tileX * TILE_W + CENTER_X, tileY * TILE_H + CENTER_Y + offset);
    }

    /// <summary>
    /// Reverses tile2pos with floor division. Example: a position of (256, -90) gives 256/128 = 2,
    /// and -90/-80 = 1.125, which floors to 1. So the jitter does not change the tile.
    /// </summary>
    public static void pos2tile(BattleUnit unit)
    {
        unit.tileX = Mathf.FloorToInt(unit.transform.localPosition.x / TILE_W);
        unit.tileY = Mathf.FloorToInt(unit.transform.localPosition.y / TILE_H);

        ClampTile(unit);
    }

    public static void ClampTile(BattleUnit u)
    {
        u.tileX = Mathf.Clamp(u.tileX, TILE_X_MAX - TILE_PER_LINE, TILE_X_MAX - 1);
        u.tileY = Mathf.Clamp(u.tileY, 0, TILE_Y_MAX);
    }

    /// <summary>
    /// Clamps to the same columns as ClampTile, in pixels; wave 1 allows x from 0 to 1152.
    /// </summary>
    public static void ClampPosX(BattleUnit u)
    {
        float minX = (TILE_X_MAX - TILE_PER_LINE) * TILE_W + CENTER_X;
        float maxX = (TILE_X_MAX - 1) * TILE_W + CENTER_X;

        var pos = u.transform.localPosition;
        pos = new Vector3(Mathf.Clamp(pos.x, minX, maxX), pos.y, pos.z);
        u.transform.localPosition = pos;
    }

    public static Vector3 ClampToView(Vector3 pos)
    {
        float minX = (TILE_X_MAX - TILE_PER_LINE) * TILE_W + CENTER_X;
        float maxX = (TILE_X_MAX - 1) * TILE_W + CENTER_X;
        // The y range is fixed and does not change with the wave.
        float minY = -335f;
        float maxY = -5f;

        return new Vector3(Mathf.Clamp(pos.x, minX, maxX), Mathf.Clamp(pos.y, minY, maxY), pos.z);
    }

    //返回在2维矩阵moveDis的距离的pos
    public static Vector2 MoveTowards(Vector3 current, Vector3 target, float moveDis)
    {
        Vector2 self = new Vector2(current.x, current.y);
        Vector2 enemy = new Vector2(target.x, target.y);
        return Vector2.MoveTowards(self, enemy, moveDis);
    }
    /// <summary>
    /// Squared distance avoids a square root. Example: (1,2) and (4,6) give 9 + 16 = 25.
    /// </summary>
    public static int TileDisSqr(BattleUnit u1, BattleUnit u2)
    {
        int dx = u1.tileX - u2.tileX;
        int dy = u1.tileY - u2.tileY;
        return dx * dx + dy * dy;
    }
    public static float DistanceIgnoreZ(Vector3 v1, Vector3 v2)
    {
        return Vector2.Distance(new Vector2(v1.x, v1.y), new Vector2(v2.x, v2.y));
    }
}
