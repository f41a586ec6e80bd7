/*
 * Holds the Transforms that serve as attachment and spawn points on a unit. SetAttachPoints copies
 * all seven references from another instance, so both instances then point at the same Transforms
 * rather than at copies of them.
 */
using UnityEngine;

public class UnitAttachPoints : MonoBehaviour
{
	[Header("===单位附加点设置===")]
    public Transform shootPoint;    // （Gun端口/Melee武器触点）用于实例化Bullet的的位置(at the;end of the gun)
    public Transform overhead;      // Status：港口点_头顶
    public Transform chest;         // Status：港口点_胸口
    public Transform spine;         // 港口点_脊椎
    public Transform leftWeapon;    // 港口点_左侧
    public Transform rightWeapon;   // （Melee）港口点_右侧/（Gun）港口点_右手
    public Transform other;         // 港口点_其他

    public void SetAttachPoints(UnitAttachPoints inAttachPoints)
    {
        shootPoint    = inAttachPoints.shootPoint;
        overhead      = inAttachPoints.overhead;
        chest         = inAttachPoints.chest;
        spine         = inAttachPoints.spine;
        leftWeapon    = inAttachPoints.leftWeapon;
        rightWeapon   = inAttachPoints.rightWeapon;
        other         = inAttachPoints.other;
    }
}
