/*
 * A grid piece that decides whether it can be pushed one cell in a given direction. A push is
 * allowed only within fixed x and z bounds and only if the piece in the next cell can move too, so
 * a row of pieces is checked by recursing along the row. Results are cached per direction and
 * recomputed once the piece has moved. Objects whose names start with "Still" never move.
 */
using UnityEngine;

public class StillObject : GameObjectCacher
{
    public bool canMoveXLeft;
    public bool canMoveXRight;
    public bool canMoveZForward;
    public bool canMoveZBackward;
    public Vector3 lastPosition = Vector3.zero;
    public Vector3 lastCheckDir = Vector3.zero;

    void Awake()
    {
        // Layer 31 is the layer whose self-collisions RollingBallGameCtrl.IgnoreCollisionWithCube
        // switches off for a short time.
        gameObject.layer = 31;
    }

    public bool GetCanMoveByDir(Vector3 dir)
    {
        // A dir with no x or z part but a nonzero y gets past this check and ends up returning
        // true.
        if (dir == Vector3.zero)
            return false;

        if (gameObject.name.StartsWith("Still"))
            return false;
       
        // Example: pushing right, a piece at x=8 with a neighbour at x=9 can move only if 8 < 9.5
        // and the neighbour, at 9 < 9.5, can move as well.
        CheckCanMoveByDir(dir);

        if (dir.x > 0)
            return canMoveXRight;
        else if (dir.x < 0)
            return canMoveXLeft;
        else if (dir.z > 0)
            return canMoveZForward;
        else if (dir.z < 0)
            return canMoveZBackward;
        
        return true;
    }

    public void CheckCanMoveByDir(Vector3 dir)
    {
        // The cached flag is kept only when the piece has not moved and the same direction was
        // checked last. A move clears the cache.
        if (!CheckObjectMoved())
        {
            if (lastCheckDir == dir)
                return;
        }
        else
        {
            lastCheckDir = Vector3.zero;
        }

        if (dir.x > 0)
        {
            canMoveXRight = transform.position.x < 9.5f;
            StillObject obj = Singleton<RollingBallLevelCtrl>.Instance.FindObjectNextObject(this, dir);
            if (obj != null)
            {
                canMoveXRight = canMoveXRight && obj.GetCanMoveByDir(dir);
            }
            Debug.Log(gameObject.name + " can move x: " + canMoveXRight);
        }
        else if(dir.x < 0)
        {
            canMoveXLeft = transform.position.x > 1.5f;
            StillObject obj = Singleton<RollingBallLevelCtrl>.Instance.FindObjectNextObject(this, dir);
            if (obj != null)
            {
                canMoveXLeft = canMoveXLeft && obj.GetCanMoveByDir(dir);
            }
        }
        else if (dir.z > 0)
        {
            canMoveZForward = transform.position.z < -1.5f;
            StillObject obj = Singleton<RollingBallLevelCtrl>.Instance.FindObjectNextObject(this, dir);
            if (obj != null)
            {
                canMoveZForward = canMoveZForward && obj.GetCanMoveByDir(dir);
            }
        }
        else if (dir.z < 0)
        {
            canMoveZBackward = transform.position.z > -9.5f;
            StillObject obj = Singleton<RollingBallLevelCtrl>.Instance.FindObjectNextObject(this, dir);
            if (obj != null)
            {
                canMoveZBackward = canMoveZBackward && obj.GetCanMoveByDir(dir);
            }
        }

        // Stored with x and z rounded and y set to 0, then compared by CheckObjectMoved against a
        // squared distance of 0.001.
        lastPosition = new Vector3(Mathf.RoundToInt(transform.position.x), 0, Mathf.RoundToInt(transform.position.z));
        lastCheckDir = dir;
    }

    public bool CheckObjectMoved()
    {
        if (gameObject.name.StartsWith("Still"))
            return false;

        return (transform.position - lastPosition).sqrMagnitude > 1E-3;
    }

    /// <summary>
    /// Virtual so subclasses can extend removal. The base version only deactivates the object,
    /// which RevertToLastMove can undo.
    /// </summary>
    public virtual void RemoveObject()
    {
        gameObject.SetActive(false);
    }
}
