/*
 * Wraps an array of PackageLocation that starts empty. Clear and AddRange each assign a new array
 * rather than changing the current one, so a reference taken earlier to Packages keeps its old
 * contents.
 */
namespace MelmeLin.Common.Updater
{
  using System.Collections.Generic;
  using System.Linq;

  public class PackageLocations
  {
    public PackageLocation[] Packages = new PackageLocation[0];

    public PackageLocations()
    { }

    public PackageLocations(IEnumerable<PackageLocation> packageLocations)
    {
      // A null sequence makes ToArray throw ArgumentNullException.
      this.Packages = packageLocations.ToArray();
    }

    public void Clear()
    {
      this.Packages = new PackageLocation[0];
    }

    public void AddRange(IEnumerable<PackageLocation> packageLocations)
    {
      // Copies the array to a list, appends the new items and copies back; for example, two
      // existing items plus three added gives a new five-item array.
      var packages = this.Packages.ToList();
      packages.AddRange(packageLocations);
      this.Packages = packages.ToArray();
    }
  }
}
