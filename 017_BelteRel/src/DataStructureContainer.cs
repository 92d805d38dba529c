/*
 * Groups data structures under a named container that belongs to a device. Its XML node carries
 * only the Name attribute and none of the structures in its list.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using klibXMLAgent;

namespace BelteRel
{
    public class DataStructureContainer
    {
        public KnightDevice ParentDevice = null;
        public string Name = "";
        public List<DataStructure> DataStructures = new List<DataStructure>();

        public DataStructureContainer(KnightDevice ParentDevice, string ContainerName)
        {
            this.ParentDevice = ParentDevice;
            Name = ContainerName;
        }

        public void LoadAttributesFromXML(XElement DataStructureContainerXML)
        {

        }

        public XElement GenerateXML()
        {
            XElement DataStructureContainerXML = new XElement(Utilities.StringFromWorkspaceNodeType(WorkspaceNodeType.DataStructureContainer));
            XMLAgent.SetAttribute(DataStructureContainerXML, "Name", Name);

            return DataStructureContainerXML;
        }
    }
}
