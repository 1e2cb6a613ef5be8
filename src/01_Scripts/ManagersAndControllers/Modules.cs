namespace Modules.GalleryModule
{
}

namespace Modules.UISystem
{
}
