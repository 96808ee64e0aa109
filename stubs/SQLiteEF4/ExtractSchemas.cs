// Build step of the SQLiteEF4 adapter: copies the XSD resources of a reference assembly into a folder.
// Usage: dotnet run --file ExtractSchemas.cs -- <System.Data.Entity.dll> <folder>
#:property TargetFramework=net10.0
#:property PublishAot=false
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;

Directory.CreateDirectory(args[1]);
using var pe = new PEReader(File.OpenRead(args[0]));
var md = pe.GetMetadataReader();
var data = pe.GetSectionData(pe.PEHeaders.CorHeader!.ResourcesDirectory.RelativeVirtualAddress);
foreach (var handle in md.ManifestResources)
{
    var resource = md.GetManifestResource(handle);
    string name = md.GetString(resource.Name);
    if (!name.EndsWith(".xsd")) continue;
    var reader = data.GetReader((int)resource.Offset, data.Length - (int)resource.Offset);
    File.WriteAllBytes(Path.Combine(args[1], name), reader.ReadBytes(reader.ReadInt32()));
}
