//The game's own namespace, imported by Authentication and BackButtonManager.
namespace com.norvalix.teenpatti3d
{
}
