// The namespace of the platform services' helpers; the game's data modules import it and use nothing
// from it.
namespace PLServices.Utilities {
}
