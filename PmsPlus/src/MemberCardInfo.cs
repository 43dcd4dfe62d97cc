/*
 * Single-property holder for a member card number string.
 */
namespace PmsPlus
{
    class MemberCardInfo
    {
        public string cardNo { get; set; }
    }
}
