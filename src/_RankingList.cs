/*
 * Empty subclass of VerticalCircleList with no added behavior.
 */
using Dranovex.CalvoRo;

public class _RankingList : VerticalCircleList
{

}
