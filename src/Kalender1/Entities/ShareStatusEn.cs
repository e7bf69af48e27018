/*
 * Three share states; an unset field defaults to Non, the value 0.
 */
namespace Kalender1.Entities
{
    /// <summary>
    /// Lists all status how an entry file can be shared with a group
    /// </summary>
    public enum ShareStatusEn
    {
        Non,
        Own,
        Common
    }
}
