/*
 * Holds the pieces of the loaded level and tracks their motion between moves. Awake gathers every
 * Player, MovingObject and StillObject in the scene. Before each move the game controller calls
 * WriteMovingObjectsPos, and CheckMovedAndSetMoveLeft later compares that snapshot with the
 * current positions to decide whether the move counts. Each snapshot is a string of "id_x,y,z"
 * entries for moving objects and "id" entries for other active still objects, joined by '|'.
 * RevertToLastMove replays one of these snapshots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class RollingBallLevelCtrl : Singleton<RollingBallLevelCtrl>
{
    public List<Player> balls;
    public List<MovingObject> movingObjs;
    public List<StillObject> stillObjects;
    public string[] movingRecord;

    void Awake()
    {
        balls = new List<Player>(FindObjectsOfType<Player>());
        movingObjs = new List<MovingObject>(FindObjectsOfType<MovingObject>());
        stillObjects = new List<StillObject>(FindObjectsOfType<StillObject>());

        // The record has one slot per move in the budget, which RollingBallGameCtrl sets before
        // this level is created.
        movingRecord = new string[Singleton<RollingBallGameCtrl>.Instance.moveLeft];
    }

    public StillObject FindObjectNextObject(StillObject myObject, Vector3 dir)
    {
        Vector3 nextPos = myObject.transform.position + dir;
        // Matches a still object whose centre lies within about 0.32 units (squared distance 0.1)
        // of the spot one dir step away, so neighbours must sit on the same grid.
        return stillObjects.Find(obj => (obj.transform.position - nextPos).sqrMagnitude < 0.1f);
    }

    /// <summary>
    /// Returns true as soon as one active ball or moving object reports isMoving. Inactive objects
    /// are ignored.
    /// </summary>
    public bool CheckObjectsMoving()
    {
        bool bMove = false;
        foreach (Player p in balls)
        {
            if (!p.gameObject.activeSelf)
                continue;

            if (p.isMoving)
            {
                bMove = true;
                return bMove;
            }
        }

        foreach(MovingObject obj in movingObjs)
        {
            if (!obj.gameObject.activeSelf)
                continue;

            if (obj.isMoving)
            {
                bMove = true;
                return bMove;
            }
        }

        return bMove;
    }

    public IEnumerator CheckMovedAndSetMoveLeft()
    {
        // The first wait gives gravity time to set pieces moving before the first check. After
        // that the loop polls every 0.3 seconds until everything is still.
        yield return new WaitForSeconds(0.5f);
        while (CheckObjectsMoving())
            yield return new WaitForSeconds(0.3f);

        var ctrl = Singleton<RollingBallGameCtrl>.Instance;

        // This uses the same index as the snapshot written for this move, since moveLeft has not
        // changed yet. A move that shifts no moving object by at least one unit costs nothing.
        bool anyObjectMoved = CheckAnyObjectMoved(RollingBallGameCtrl.cMovesByLevel[ctrl.currentLevel] - ctrl.moveLeft);
        if (anyObjectMoved)
            Singleton<RollingBallGameCtrl>.Instance.moveLeft--;


        // On level 1, while guiding, the arrow is shown again for the next move as long as moves
        // remain.
        if(ctrl.isGuiding && ctrl.currentLevel == 1 && Singleton<RollingBallGameCtrl>.Instance.moveLeft > 0)
        {
            ctrl.UICtrl.gameGuide.ShowGuideArrow();
        }

        // Reopens input in RollingBallGameCtrl.Update.
        ctrl.roundState = 0;
    }

    public void WriteMovingObjectsPos(int index)
    {
        string strMoveState = string.Empty;

        foreach (StillObject obj in stillObjects)
        {
            if (obj is MovingObject && obj.gameObject.activeSelf)
            {
                // InvariantCulture keeps '.' as the decimal mark, so the commas separating the
                // coordinates stay unambiguous.
                string strObj = obj.GetInstanceID().ToString() + "_" + string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", obj.transform.position.x, obj.transform.position.y, obj.transform.position.z);
                strMoveState += strObj + "|";
            }
            else if (obj.gameObject.activeSelf)
            {
                strMoveState += obj.GetInstanceID().ToString() + "|";
            }
        }
        // Drops the trailing '|'.
        strMoveState = strMoveState.Substring(0, strMoveState.Length - 1);
        movingRecord[index] = strMoveState;
    }

    /// <summary>
    /// Reactivates every recorded still object and moves each recorded moving object back to its
    /// saved position. It returns whether any moving object had been at least one unit away from
    /// that position. Objects that were inactive when the snapshot was taken are not listed and are
    /// left as they are.
    /// </summary>
    public bool RevertToLastMove(int index)
    {
        if (index < 0 || index >= movingRecord.Length || movingRecord[index] == null)
        {
            Debug.LogError("Invalid index: " + index);
            return false;
        }

        bool anyObjectMoved = false;
        string[] objData = movingRecord[index].Split(new char[] { '|' });
        foreach (string str in objData)
        {
            string[] objInfo = str.Split(new char[] { '_' });
            if (objInfo.Length < 1)
                continue;

            int id = int.Parse(objInfo[0]);

            if (objInfo.Length == 1)
            {
                StillObject obj = stillObjects.Find(o => o.GetInstanceID() == id);
                obj.gameObject.SetActive(true);
            }  
            else
            {
                string strPos = objInfo[1];
                MovingObject obj = movingObjs.Find(o => o.GetInstanceID() == id);
                if (obj != null)
                {
                    Vector3 savedPos = ELTENIXUtilities.ConvertStringToVector3(strPos);
                    if ((obj.transform.position - savedPos).sqrMagnitude >= 1)
                        anyObjectMoved = true;
                    obj.gameObject.SetActive(true);
                    obj.transform.position = savedPos;
                }
            }
        }

        return anyObjectMoved;
    }

    /// <summary>
    /// Performs the same comparison as RevertToLastMove without changing anything. Entries that
    /// have no position part are skipped.
    /// </summary>
    public bool CheckAnyObjectMoved(int index)
    {
        if (index < 0 || index >= movingRecord.Length || movingRecord[index] == null)
        {
            Debug.LogError("Invalid index: " + index);
            return false;
        }

        bool anyObjectMoved = false;
        string[] objData = movingRecord[index].Split(new char[] { '|' });
        foreach (string str in objData)
        {
            string[] objInfo = str.Split(new char[] { '_' });

            if (objInfo.Length < 2)
                continue;

            int id = int.Parse(objInfo[0]);
            string strPos = objInfo[1];

            MovingObject obj = movingObjs.Find(o => o.GetInstanceID() == id);
            if (obj != null)
            {
                Vector3 savedPos = ELTENIXUtilities.ConvertStringToVector3(strPos);
                if ((obj.transform.position - savedPos).sqrMagnitude >= 1)
                    anyObjectMoved = true;
            }
        }

        return anyObjectMoved;
    }

    void OnDestroy()
    {
        // Stops the coroutine that was started on this component by name.
        StopCoroutine("CheckMovedAndSetMoveLeft");
    }
}
