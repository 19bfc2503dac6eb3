//The game's own namespace, imported by Authentication_2 and BackButtonManager.
namespace com.norvalix.teenpatti3d
{
}
