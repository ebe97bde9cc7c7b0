/*
 * Spawns effect prefabs loaded from Resources by id plus "_vfx", parents them under a given
 * transform, and destroys them after a fixed lifetime.
 */
using UnityEngine;

public class VFXManager : Singleton<VFXManager>
{
    public void PlayVFX(string id, Transform target)
    {
        // The "win" effect is spawned at the target and lives 3 s. Every other id lives 1 s.
        if (id == "win")
        {
            GameObject vfx = Instantiate(Resources.Load(Consts.Path_Vfx + id + "_vfx"), target.position, Quaternion.identity) as GameObject;
            vfx.transform.SetParent(transform);
            Destroy(vfx, 3);
            return;
        }

        GameObject vfx1 = Instantiate(Resources.Load(Consts.Path_Vfx + id + "_vfx"), Vector3.zero, Quaternion.identity) as GameObject;
        vfx1.transform.SetParent(transform);
        vfx1.transform.position = target.position;
        Destroy(vfx1, 1);
    }
    public void PlayUIVFX(string id, Transform target, Transform parent,float offsetX = 0, float offSetY = 0, float offSetZ = 0)
    {
        GameObject vfx = Instantiate(Resources.Load(Consts.Path_Vfx + id + "_vfx"), Vector3.zero, Quaternion.identity) as GameObject;
        vfx.transform.SetParent(parent);
        // The target's localPosition is used in the parent's local space. This lines up when the
        // target is a direct child of that parent.
        vfx.transform.localPosition = new Vector3(target.localPosition.x + offsetX, target.localPosition.y + offSetY, target.localPosition.z + offSetZ);
        Destroy(vfx, 1);
    }
}
