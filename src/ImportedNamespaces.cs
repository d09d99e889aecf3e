// Namespaces that files of the library import without using a type of them.

namespace Siemens.Automation.Pdm.Common.EddAccess.Items.Propertys
{
}

namespace Siemens.Automation.Pdm.Common.UiCore.Utilities.Trace
{
}
