// Framework namespaces that ResourcesLoader imports and uses nothing from.
namespace BelmeZa.RTween { }
namespace BelmeZa.Exceptions { }
