using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.JulietApplication.FileManager;
using System.Collections;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.ObjectManagement;

namespace RallaLia.PKM.JulietApplication.Export
{
    /// <summary>
    ///     Utility class for accessing and modifying metadata XML files and NGN files.
    /// </summary>
    public class ExporterUtility
    {
        #region Private Members

        private static readonly String Dash = " - ";
        private static readonly string AttributeW = "w";
        private static readonly string AttributeDValue = "dvalue";
        private static readonly string AttributeZoom = "zoom";
        private static readonly string AttributeX = "x";
        private static readonly string AttributeY = "y";
        private static readonly string AttributeZ = "z";
        /// <summary>
        /// Number of decimal places scaled double attribute values are rounded to.
        /// </summary>
        private static readonly int NumberOfDecimalPoints = 2;

        #endregion

        #region Public Methods

        /// <summary>
        ///  Get the specified model file.
        /// </summary>
        /// <param name="modelFile">Input model file from which to load V-Space.</param>
        /// <param name="idOnly">True to load part IDs (transforms and geometry), false to load all data.</param>
        /// <returns> Returns dictionary of uniqueID string and VPC object</returns>
        public static Dictionary<string, Quaranor.VPixelCube> LoadVPCFromModel(string modelFile,  bool idOnly)
        {
            // The model file must exist before it is opened as a zip folder.
            Precondition.Check(File.Exists(modelFile), "ExportUtility.LoadVSpaceFromModel: modelFile is not a valid file.");
           
            Quaranor.FileLoaderEx loader = new Quaranor.FileLoaderEx(new Quaranor.DataProvider.ZipfileFolder(modelFile));

            Quaranor.Scene scene;
            // Loading transforms only is enough when just part IDs and placement are needed, and
            // avoids loading all part data.
            if (idOnly)
            {
                scene = loader.LoadTransformsOnly(null);
            }
            else
            {
                scene = loader.Load(null);
            }

            Dictionary<string, Quaranor.VPixelCube> loadedVPCs = new Dictionary<string, Quaranor.VPixelCube>();

            foreach (Quaranor.VPixelCube vpc in scene.VPixelCubes)
            {
                // Dictionary.Add throws on a duplicate cube ID, so a scene holding the same ID
                // twice fails here instead of being merged.
                loadedVPCs.Add(vpc.Id, vpc);
            }

            // A model with no cubes fails this check after loading instead of returning an empty
            // dictionary.
            Postcondition.Check(loadedVPCs.Count > 0, "No ngn file is in the model file.");
            
            return loadedVPCs;

        }

        /// <summary>
        /// This method scales matrices in xml document by ratios in x, y, and z directions.
        /// </summary>
        /// <param name="xmlDoc"> Meta data document.</param>
        /// <param name="tagNameForMatrix"> The attribute's tag name in the xml file.</param>
        /// <param name="xRatio"> The ratio in x axis direction.</param>
        /// <param name="yRatio"> The ratio in y axis direction.</param>
        /// <param name="zRatio"> The ratio in z axis direction.</param>
        public static void ScaleMatrices(XmlDocument xmlDoc, string tagNameForMatrix, double xRatio, double yRatio, double zRatio)
        {
            Precondition.ArgumentNotNull(xmlDoc, "xmlDoc");
            Precondition.ArgumentNotNull(tagNameForMatrix, "tagNameForMatrix");
            Precondition.ArgumentNotEmpty(tagNameForMatrix, "tagNameForMatrix");
            Precondition.Check(xRatio > 0, "ExporterUtility.ScaleMatrices: ratio for X axis out of range.");
            Precondition.Check(yRatio > 0, "ExporterUtility.ScaleMatrices: ratio for Y axis out of range.");
            Precondition.Check(zRatio > 0, "ExporterUtility.ScaleMatrices: ratio for Z axis out of range.");
            
            XmlNodeList matrixNodeList = xmlDoc.SelectNodes(tagNameForMatrix); 

            // Each matched node is taken as a matrix whose child elements are its rows in order:
            // the first row is scaled by the X ratio, the second by Y and the third by Z.
            foreach (XmlNode matricNode in matrixNodeList)
            {
                XmlNodeList partNodeList = matricNode.ChildNodes;
                int i = 0;
                foreach (XmlNode partNode in partNodeList)
                {
                    foreach (XmlAttribute att in partNode.Attributes)
                    {
                        // Only the "w" attribute of the first three rows is scaled, which is the
                        // translation column of the matrix; rotation values and the fourth row
                        // stay as they are.
                        if (att.Name.ToLower() == AttributeW && i < 3)
                        {
                            if (i == 0)
                            {
                                 ScaleDoubleAttributeValueByRatio(att, xRatio);
                            }
                            else if (i == 1)
                            {
                                ScaleDoubleAttributeValueByRatio(att, yRatio);
                            }
                            else if (i == 2)
                            {
                                ScaleDoubleAttributeValueByRatio(att, zRatio);
                            }
                        }
                    }

                    // The row counter advances for every child node, including ones with no "w"
                    // attribute, so the axis order follows the child position.
                    i++;
                }
            }
        }

        /// <summary>
        /// Loads each matched 4x4 matrix, prepends a uniform scaling by the given factor and writes
        /// the product back into the same row nodes.
        /// </summary>
        public static void ScaleTransformationMatrix(XmlDocument sourceDocument, string transformationSearchString, double scale)
        {
            sourceDocument.CreateNavigator();
            XmlNodeList transformationNodes = sourceDocument.DocumentElement.SelectNodes(transformationSearchString);
            foreach (XmlNode node in transformationNodes)
            {
                IMatrix4x4 scaledTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                IMatrix4x4 originalTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                // Each child node is one matrix row with x, y, z and w attributes, and all four
                // must be present or the attribute lookup fails.
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    XmlNode node4 = node.ChildNodes[i];
                    IVector4 vec4 = N3DFactory.PrimitivesFactory.CreateVector4(Convert.ToDouble(node4.Attributes["x"].Value),
                                                                        Convert.ToDouble(node4.Attributes["y"].Value),
                                                                        Convert.ToDouble(node4.Attributes["z"].Value),
                                                                        Convert.ToDouble(node4.Attributes["w"].Value));
                    for (int j = 0; j < 4; j++)
                    {
                        originalTransform.Set(i, j, vec4.Get(j));
                    }
                }

                // The scaling goes in first and the original transform is composed after it, so
                // the scale is applied relative to the stored transform rather than replacing it.
                scaledTransform.AddScaling(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(scale, scale, scale));
                scaledTransform.AddTransform(originalTransform);
               
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    XmlNode node4 = node.ChildNodes[i];
                    for (int j = 0; j < 4; j++)
                    {
                        // Values are written back by attribute position, so the row attributes are
                        // assumed to be ordered x, y, z, w, matching the columns read above.
                        node4.Attributes[j].Value = scaledTransform.Get(i, j).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// This method scales clipping data in xml document by ratio.
        /// </summary>
        /// <param name="xmlDoc">Meta data document.</param>
        /// <param name="tagName">The attribute's tage name in the xml file.</param>
        /// <param name="ratio">The scaling factor.</param>
        public static void ScaleClippingData(XmlDocument xmlDoc, string tagName, double ratio)
        {
            Precondition.ArgumentNotNull(xmlDoc, "xmlDoc");
            Precondition.ArgumentNotNull(tagName, "tagName");
            Precondition.ArgumentNotEmpty(tagName, "tagName");
            Precondition.Check(ratio > 0, "ExporterUtility.ScaleClippingData: ratio out of range.");

            XmlNodeList nodeList = xmlDoc.SelectNodes(tagName); 

            foreach (XmlNode node in nodeList)
            {
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    // Only "dvalue" attributes are scaled; attribute names are compared in lower
                    // case, so any casing matches.
                    if (attribute.Name.ToLower() == AttributeDValue)
                    {
                        ScaleDoubleAttributeValueByRatio(attribute, ratio);
                    }
                }
            }
        }

        /// <summary>
        /// This method scales Zoom Factor in xml document by ratio.
        /// </summary>
        /// <param name="xmlDoc">Meta data document.</param>
        /// <param name="tagName">The attribute's tag name in the xml file.</param>
        /// <param name="ratio">Scaling factor.</param>
        public static void ScaleZoomFactor(XmlDocument xmlDoc, string tagName, double ratio)
        {
            Precondition.ArgumentNotNull(xmlDoc, "xmlDoc");
            Precondition.ArgumentNotNull(tagName, "tagName");
            Precondition.ArgumentNotEmpty(tagName, "tagName");
            Precondition.Check(ratio > 0, "ExporterUtility.ScaleZoomFactor: ratio out of range.");
            
            XmlNodeList nodeList = xmlDoc.SelectNodes(tagName);            

            foreach (XmlNode node in nodeList)
            {
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    if (attribute.Name.ToLower() == AttributeZoom)
                    {
                        // Zoom moves inversely to the model size: for a ratio of 0.5 the zoom is
                        // multiplied by 2.
                        double ratioZoom = 1/ratio;
                        ScaleDoubleAttributeValueByRatio(attribute, ratioZoom);
                    }
                }
            }
        }

        /// <summary>
        /// This method scales xyz directions in xml document by the corresponding direction ratio.
        /// </summary>
        /// <param name="xmlDoc">Meta data document.</param>
        /// <param name="tagName">Attributes' tag name in the xml file.</param>
        /// <param name="xRatio">The ratio in x axis direction.</param>
        /// <param name="yRatio">The ratio in y axis direction.</param>
        /// <param name="zRatio">The ratio in z axis direction.</param>
        public static void ScaleTargetXyz(XmlDocument xmlDoc, string tagName, double xRatio, double yRatio, double zRatio)
        {
            Precondition.ArgumentNotNull(xmlDoc, "xmlDoc");
            Precondition.ArgumentNotNull(tagName, "tagName");
            Precondition.ArgumentNotEmpty(tagName, "tagName");
            Precondition.Check(xRatio > 0, "ExporterUtility.ScaleTargetXyz: ratio for X axis out of range.");
            Precondition.Check(yRatio > 0, "ExporterUtility.ScaleTargetXyz: ratio for Y axis out of range.");
            Precondition.Check(zRatio > 0, "ExporterUtility.ScaleTargetXyz: ratio for Z axis out of range.");

            XmlNodeList nodeList = xmlDoc.SelectNodes(tagName);
            
            foreach (XmlNode node in nodeList)
            {
                foreach (XmlAttribute att in node.Attributes)
                {
                    string name = att.Name.ToLower();
                    // Attributes other than x, y and z on the target node are left unchanged.
                    if (name == AttributeX)
                    {
                        ScaleDoubleAttributeValueByRatio(att, xRatio);
                    }
                    else if (name == AttributeY)
                    {
                        ScaleDoubleAttributeValueByRatio(att, yRatio);
                    }
                    else if (name == AttributeZ)
                    {
                        ScaleDoubleAttributeValueByRatio(att, zRatio);
                    }
                }                
            }
        }

        /// <summary>
        /// Scales integer attribute value by ratio.
        /// </summary>
        /// <param name="attribute">Integer attribute to scale.</param>
        /// <param name="ratio">Value to scale by.</param>
        public static void ScaleIntegerAttributeValueByRatio(XmlAttribute attribute, double ratio)
        {
            if (attribute != null)
            {
                // The product is cast to int, which truncates toward zero; for example 7 × 0.5
                // gives 3.
                attribute.Value = Convert.ToString((int)(XmlConvert.ToInt32(attribute.Value) * ratio));
            }
        }

        public static void AddIntegerAttributeValueToChange(XmlAttribute attribute, int change)
        {
            if (attribute != null)
            {
                attribute.Value = Convert.ToString(XmlConvert.ToInt32(attribute.Value) + change);
            }
        }

        /// <summary>
        /// Scales double attribute value by ratio.
        /// </summary>
        /// <param name="attribute">Double attribute to scale.</param>
        /// <param name="ratio">Value to scale by.</param>
        public static void ScaleDoubleAttributeValueByRatio(XmlAttribute attribute, double ratio)
        {
            if (attribute != null)
            {
                // Parsing uses the current culture, so the stored text must match the culture it
                // is read back with.
                double number = Convert.ToDouble(attribute.Value) * ratio;
                // Rounding to two places keeps the files short but loses precision on repeated
                // scaling; for example 1.234 × 1 is stored as 1.23.
                number = Math.Round(number, NumberOfDecimalPoints);
                attribute.Value = number.ToString();
            }
        }

        /// <summary>
        /// This method calls to lock/unlock the specfied to be exported file so it cannot be opened by other resouce.
        /// </summary>
        /// <param name="fileName">File to lock from other source to open it.</param>
        public static Stream LockFile(string fileName)
        {
            Precondition.Check(File.Exists(fileName), "ExporterUtility.LockFile: The fileName must be a valid file.");
            // Opening for read with ReadWrite sharing keeps a handle on the file while the export
            // runs; the file must already exist.
            return File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        public static void UnlockFile(Stream fileLockStream)
        {
            if (fileLockStream != null)
            {
                fileLockStream.Close();
                // Only the local copy of the reference is cleared; the caller's variable still
                // points to the closed stream.
                fileLockStream = null;
            }
        }

        public static List<string> GetInsertedParts(IScene inputScene, IScene outputScene)
        {
            Dictionary<string, IVPixelCube> inputVPCDictionary = CreateVPCsDictionary(inputScene);
            Dictionary<string, IVPixelCube> outputVPCDictionary = CreateVPCsDictionary(outputScene);

            List<string> insertedVPCsID = new List<string>();
            
            foreach (string id in inputVPCDictionary.Keys)
            {
                // A part counts as inserted when its geometry size is unchanged but its local
                // scale differs between the two scenes. Every input ID must also be present in the
                // output, or the indexer throws.
                if (inputVPCDictionary[id].VSpaceGeometry.Size.Equals(outputVPCDictionary[id].VSpaceGeometry.Size)
                    && !inputVPCDictionary[id].LocalScale.Equals(outputVPCDictionary[id].LocalScale))
                {
                    insertedVPCsID.Add(id);
                }
            }

            return insertedVPCsID; 
        }

        public static Dictionary<double, List<string>> CalculateScaleRatio(IScene inputVpcs, IScene outputVpcs)
        {
            Dictionary<string, IVPixelCube> inputVPCDictionary = CreateVPCsDictionary(inputVpcs);
            Dictionary<string, IVPixelCube> outputVPCDictionary = CreateVPCsDictionary(outputVpcs);

            Dictionary<double, List<string>> ratioList = new Dictionary<double, List<string>>();
    
            foreach (IVPixelCube inputVPC in inputVPCDictionary.Values)
            {
                IVPixelCube outputVPC = outputVPCDictionary[inputVPC.Id]; 

                // The ratio is input scale divided by output scale, averaged over the three axes
                // and rounded to two places, so that close values are grouped under the same key.
                double ratio = Math.Round(GetAverage3DPointRatio(inputVPC.LocalScale, outputVPC.LocalScale),2);

                // When widths differ and the scale ratio predicts the output width off by more
                // than 2 voxels, the geometry-size ratio is used instead; it is not rounded, so it
                // seldom shares a key with other parts.
                if (inputVPC.VSpaceGeometry.Size.Width != outputVPC.Size.Width
                    && Math.Abs(Math.Round(inputVPC.VSpaceGeometry.Size.Width * ratio - outputVPC.Size.Width)) > 2)
                {
                    ratio = GetAverage3DPointRatio(inputVPC.VSpaceGeometry.Size, outputVPC.VSpaceGeometry.Size);
                }

                // Part IDs are grouped by ratio so that the most common ratio can be chosen later.
                if (ratioList.ContainsKey(ratio))
                {
                    ratioList[ratio].Add(inputVPC.Id);
                }
                else
                {
                    List<string> list = new List<string>();
                    list.Add(inputVPC.Id);
                    ratioList.Add(ratio, list);
                }
            }

            return ratioList;
        }

        public static double GetMajorityScale(Dictionary<double, List<string>> ratioList)
        {
            double majorScaleFactor = 0;
            int numPartsForScalingFactor = 0;
            foreach (double scalingFactor in ratioList.Keys)
            {
                double scaleFactor = (double)scalingFactor;
                int numParts = ratioList[scaleFactor].Count;

                // The comparison is strict, so on a tie the ratio met first in the dictionary
                // wins; an empty table returns 0.
                if (numParts > numPartsForScalingFactor)
                {
                    numPartsForScalingFactor = numParts;
                    majorScaleFactor = scaleFactor;
                }
            }

            return majorScaleFactor;
        }

        /// <summary>
        /// This method calculates average of ratio for x,y,z.
        /// </summary>
        /// <param name="numerator3DPoint">3D point structure to use as numerator</param>
        /// <param name="denominator3DPoint">3D point structure to use as denominator.</param>
        /// <returns>Average of ratios for x,y,z.</returns>
        public static double GetAverage3DPointRatio(IPoint3D numerator3DPoint, IPoint3D denominator3DPoint)
        {
            // A zero component in the denominator gives an infinite or NaN ratio, not an
            // exception.
            double ratioX = Convert.ToDouble(numerator3DPoint.X) / denominator3DPoint.X;
            double ratioY = Convert.ToDouble(numerator3DPoint.Y) / denominator3DPoint.Y;
            double ratioZ = Convert.ToDouble(numerator3DPoint.Z) / denominator3DPoint.Z;
            return (ratioX + ratioY + ratioZ) / 3;
        }

        /// <summary>
        /// This method calculates average of ratio for the width of size, height of size and depth of size in the passed in Cube.
        /// </summary>
        /// <param name="numerator3DCube">ICubeInt3D to use as numerator</param>
        /// <param name="denominator3DCube">ICubeInt3D to use as denominator</param>
        /// <returns>Average of ratios for the width, height and depth of the passed in Cube.</returns>
        public static double GetAverage3DPointRatio(ICubeInt3D numerator3DCube, ICubeInt3D denominator3DCube)
        {
            double widthRatio = Convert.ToDouble(numerator3DCube.Width) / denominator3DCube.Width;
            double heightRatio = Convert.ToDouble(numerator3DCube.Height) / denominator3DCube.Height;
            double depthRatio = Convert.ToDouble(numerator3DCube.Depth) / denominator3DCube.Depth;
            return (widthRatio + heightRatio + depthRatio) / 3;
        }

        public static bool CheckFilesForModelConsistency(IScene inputFileVpcs, IScene outputFileVpcs)
        {
            Precondition.ArgumentNotNull(inputFileVpcs, "inputFileVpcs");
            Precondition.ArgumentNotNull(outputFileVpcs, "outputFileVpcs");

            Dictionary<string, IVPixelCube> inputFileVpcDictionary = CreateVPCsDictionary(inputFileVpcs);
            Dictionary<string, IVPixelCube> outputFileVpcDictionary = CreateVPCsDictionary(outputFileVpcs);

            // Two empty scenes are treated as inconsistent rather than equal.
            if (inputFileVpcDictionary.Count == 0 || outputFileVpcDictionary.Count == 0)
            {
                return false;
            }

            // With counts equal and every input ID found in the output, the two ID sets are the
            // same, since duplicate IDs were already dropped when the dictionaries were built.
            if (inputFileVpcDictionary.Count != outputFileVpcDictionary.Count)
            {
                return false;
            }

            foreach (string id in inputFileVpcDictionary.Keys)
            {
                if (!outputFileVpcDictionary.ContainsKey(id))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// This method calculates where the part is to be placed after scaling.
        /// </summary>
        /// <param name="minPoint"> Minimum values for X, Y, and Z coordinates for a part's bounding box in the parent space.</param>
        /// <param name="maxPoint"> Maximum values for X, Y, and Z coordinates for a part's bounding box in the parent space.</param>
        /// <param name="width"> The total number of voxels along the X axis for a part’s bounding box.</param>
        /// <param name="height"> The total number of voxels along the Y axis for a part’s bounding box.</param>
        /// <param name="depth"> The total number of voxels along the Z axis for a part’s bounding box.</param>
        /// <param name="vpcSize"> VPC size after scaling.</param>
        /// <returns>The 3D coordinate for the part in the parent space.</returns>
        public static Quaranor.Point3D ComputeHomeLocation(Quaranor.PointInt3D minPoint, Quaranor.PointInt3D maxPoint, int width, int height, int depth,
                                                         Quaranor.CubeInt3D vpcSize)
        {
            Precondition.ArgumentNotNull(minPoint, "minPoint");
            Precondition.ArgumentNotNull(maxPoint, "maxPoint");
            Precondition.ArgumentNotNull(vpcSize, "vpcSize");

            // Half sizes are computed in floating point, so odd dimensions keep their .5.
            Quaranor.Point3D originalVpcCenter = new Quaranor.Point3D(vpcSize.Width / 2.0, vpcSize.Height / 2.0, vpcSize.Depth / 2.0);

            Quaranor.Point3D originalPartCenter = new Quaranor.Point3D(minPoint.X + width / 2.0,
                                                                   minPoint.Y + height / 2.0,
                                                                   minPoint.Z + depth / 2.0);

            // The home location is the part center measured from the cube center; for example, a
            // part spanning 0 to 10 in a 100-wide cube sits at 5 − 50 = −45.
            Quaranor.Point3D homeLocation = new Quaranor.Point3D(originalPartCenter.X - originalVpcCenter.X,
                                                       originalPartCenter.Y - originalVpcCenter.Y,
                                                       originalPartCenter.Z - originalVpcCenter.Z);

            return homeLocation;
        }

        /// <summary>
        /// This method come up with new homelocations for parts
        /// </summary>
        /// <param name="partsDescriptors"> Part describes of the old parts, that is before scaling.</param>
        /// <param name="vpcSize"> VPC size after scaling.</param>
        /// <returns>Hashtable of homelocations for VPC parts.</returns>
        public static Hashtable ComputeHomeLocations(Hashtable partsDescriptors, Quaranor.CubeInt3D vpcSize)
        {
            Precondition.ArgumentNotNull(partsDescriptors, "partsDescriptors");
            Precondition.ArgumentNotNull(vpcSize, "vpcSize");

            Hashtable homeLocationsTable = new Hashtable();

            foreach (string partId in partsDescriptors.Keys)
            {
                Quaranor.PartDescriptor partDescrip = partsDescriptors[partId] as Quaranor.PartDescriptor;

                Quaranor.CubeInt3D vpcSize1 = partDescrip.BoundingBox;

                Quaranor.Point3D newHomeLocation = ComputeHomeLocation(vpcSize1.MinPoint, partDescrip.BoundingBox.MaxPoint,
                                                                     partDescrip.BoundingBox.Width, partDescrip.BoundingBox.Height,
                                                                     partDescrip.BoundingBox.Depth, vpcSize);

                // Hashtable.Add throws if the same part ID appears twice.
                homeLocationsTable.Add(partId, newHomeLocation);
            }

            return homeLocationsTable;
        }

        /// <summary>
        /// This method computes the new Location for each part. NOTE: This method does not take into account the local scale
        /// </summary>
        /// <param name="vspace">The VPC to compute the home location for its parts. </param>
        /// <returns> A Hashtable of uniqueID of part NOT multi part ID.</returns>
        public static Hashtable CalculateHomeWorldLocations(Quaranor.VSpace vspace)
        {
            Precondition.ArgumentNotNull(vspace, "vspace");

            Quaranor.VPixelCube vpc = new Quaranor.VPixelCube(vspace);

            IEnumerable partDescriptorEnumeration = vpc.ComputePartsDescriptors();

            Hashtable newLocationList = new Hashtable();

            foreach (Quaranor.PartDescriptor partDescriptor in partDescriptorEnumeration)
            {
                Quaranor.CubeInt3D currentBoundingBox = partDescriptor.BoundingBox;

                Quaranor.Point3D partlocation = ComputeHomeLocation(currentBoundingBox.MinPoint, partDescriptor.BoundingBox.MaxPoint,
                                                                  partDescriptor.BoundingBox.Width, partDescriptor.BoundingBox.Height,
                                                                  partDescriptor.BoundingBox.Depth, vspace.Size);

                // Keys have the form "<cube id> - <part id>", so parts with equal part IDs in
                // different cubes stay distinct.
                string partID = vspace.Id + Dash + ((Quaranor.IPartId)partDescriptor).PartId.ToString();

                newLocationList.Add(partID, partlocation);
            }

            return newLocationList;
        }

        /// <summary>
        /// This method crates dictinary of  VPC IDs and their associated VPC.
        /// </summary>
        /// <param name="scene">The scene from which to load VPCs.</param>
        /// <returns>A Dictionary of VPCIDs associated with VPCs.</returns>
        private static Dictionary<string, IVPixelCube> CreateVPCsDictionary(IScene scene)
        {
            Precondition.ArgumentNotNull(scene, "scene");
            Dictionary<string, IVPixelCube> vpcDictionary = new Dictionary<string, IVPixelCube>();
            
            foreach (IVPixelCube outputVPC in scene.VPixelCubes)
            {
                // Later cubes that repeat an ID are ignored, so the first one in the scene wins.
                if (!vpcDictionary.ContainsKey(outputVPC.Id))
                {
                    vpcDictionary.Add(outputVPC.Id, outputVPC);
                }
            }

            return vpcDictionary;
        }
        #endregion
    }
}
