/*
 * Sizes a grid cell's box collider to the battle grid's cell size. When a battle unit enters the
 * cell, it gives that unit the coordinates parsed from the object's name.
 */
using System;
using UnityEngine;

public class SendPointData : MonoBehaviour
{
    /// <summary>
    /// 设置Collider大小;
    /// Z轴设置200;
    /// </summary>  
    public void Start()
    {
        var cGrid = BattleMain._instance._allPoint.GetComponent<CGrid>();
        var ba = GetComponent<BoxCollider>();
        ba.size = new Vector3(cGrid._width, cGrid._height, 200);
    }
    /// <summary>
    /// 碰撞检测;
    /// 发送当前坐标给角色;
    /// </summary>
    /// <param name="other">Other.</param>
    public void OnTriggerEnter(Collider other)
    {
        BattleUnit unit = other.GetComponent<BattleUnit>();
        if (unit != null)
        {
            // The name holds X and Y joined by '-', so "3-7" gives (3, 7). int.Parse throws on a
            // part that is not numeric.
            var names = transform.name.Split(new char[1] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length < 2)
            {
                return;
            }
            int unitX = int.Parse(names[0]);
            int unitY = int.Parse(names[1]);
            unit._pos = new Battle.BattlePointData(unitX, unitY);
        }
    }
}
