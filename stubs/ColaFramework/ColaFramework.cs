// Stand-in for the ColaFramework namespace, which the pedestrian states name but do not use.
namespace ColaFramework
{
}
