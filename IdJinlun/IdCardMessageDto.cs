/*
 * Declares IdCardMessageDto, a class with no members.
 */
namespace IdJinlun
{
    public class IdCardMessageDto
    {
    }
}
