/*
 * Four named stage modes in the order Beginner, Expert, Professional, Master, with underlying
 * values 0 to 3.
 */
namespace fill
{
    public enum StageMode
    {
        Beginner,
        Expert,
        Professional,
        Master,
    }
}
