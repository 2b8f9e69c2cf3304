/*
 * Keeps push-notification registration settings as private constants, alongside a device token
 * string and static badge object and text references shared by all instances. Its OnEnable hook
 * takes no action.
 */
using UnityEngine;

public class IOSPNS : MonoBehaviour
{
    private string regURL;

    private const string host = "pns.stylist-push.example/apns/devices/register?task=register";

    private const string pnsID = "205";

    private string devicePushToken = string.Empty;

    private const string pnsEnvironment = "sandbox";

    private const string pnsAppVersion = "1.0";

    private const string pnsAppName = "International Fashion Stylist";

    public static GameObject Badge;

    public static TextMesh BadgeNo;

    private void OnEnable()
    {
    }
}
