/*
 * Saves and loads ScratchProject objects in four Newtonsoft formats (plain JSON, gzipped JSON,
 * BSON and gzipped BSON), and also reads BinaryFormatter files. A save runs PrepProject, then the
 * writer for the mode, then HydrateProject. PrepProject turns each Bitmap into JPEG bytes for the
 * BSON modes or PNG base64 for the JSON modes and clears the graph lists. HydrateProject decodes
 * the images back onto the same object. A load picks the mode from the file extension when none is
 * given, deserializes, then hydrates. A BinaryFormatter load accepts only the types ProjectBinder
 * lists; if it fails in an assembly not named VSA, an external converter turns the file into plain
 * JSON and that JSON is read instead.
 */
using AForge.Imaging.Filters;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace VSA
{
    /// <summary>
    /// Holds no state, and every method works only on its arguments, so one instance can be reused
    /// for any number of saves and loads.
    /// </summary>
    public class ScratchProjectSerializer
    {
        public ScratchProjectSerializer()
        {
        }

        /// <summary>
        /// Writes the whole object graph with BinaryFormatter and skips the Prep and Hydrate steps,
        /// so Bitmaps go in as they are; the binary branch of DeSerializeObject reads this format
        /// back.
        /// </summary>
        public void SerializeObject(string filename, ScratchProject sp)
        {
            using (Stream FileStream = File.Open(filename, FileMode.Create))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();

                binaryFormatter.Serialize(FileStream, sp);
                FileStream.Close();
            }
        }

        /// <summary>
        /// Looks for vsa-converter.exe beside the running assembly first, then at three fixed paths
        /// in order, and returns the first one that exists, or an empty string when none of the
        /// four does.
        /// </summary>
        string FindConverter()
        {
            string exeLocation = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "vsa-converter.exe");

            if (File.Exists(exeLocation))
            {
                return exeLocation;
            }

            exeLocation = @"C:\Users\devuser\Dropbox\Example\Development\example\legacy\solsavio-converter-workspace\assets\vsa-converter.exe";
            if (File.Exists(exeLocation))
            {
                return exeLocation;
            }

            exeLocation = @"C:\Users\devuser\Dropbox\Example\Development\example\legacy\assets\vsa-converter.exe";
            if (File.Exists(exeLocation))
            {
                return exeLocation;
            }

            exeLocation = @"C:\Program Files\Example Vendor\Scratch System\vsa-converter.exe";
            if (File.Exists(exeLocation))
            {
                return exeLocation;
            }

            return "";
        }

        /// <summary>
        /// Only .jzt is routed by its extension here; every other file, including .json, .bson and
        /// .bgz, is tried as a BinaryFormatter stream.
        /// </summary>
        public ScratchProject DeSerializeObject(string filename)
        {
            ScratchProject project = null;

            var ext = Path.GetExtension(filename).ToLower();
            if (ext == ".jzt")
            {
                // ReadFromFile with mode None resolves .jzt to GzippedJson and also rebuilds the
                // images.
                return ReadFromFile(filename, SerializationMode.None);
            }
            try
            {
                using (Stream FileStream = File.Open(filename, FileMode.Open))
                {
                    // Only the types a saved project holds are read; any other ends the load.
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Binder = new ProjectBinder();
                    project = (ScratchProject)binaryFormatter.Deserialize(FileStream);
                    FileStream.Close();
                }
            }
            catch (Exception ex)
            {
                // The converter fallback runs only when the assembly that holds Program is not
                // named VSA; inside the VSA assembly the exception goes straight back to the
                // caller.
                if (typeof(Program).Assembly.GetName().Name != "VSA")
                {
                    var converterPath = this.FindConverter();
                    if (File.Exists(converterPath))
                    {
                        // GetTempFileName creates the file, so the path exists before the
                        // converter runs, and the finally below deletes it whether or not the read
                        // succeeds.
                        string tempJson = System.IO.Path.GetTempFileName();
                        // The converter gets -j, the source path and the temp path, each quoted so
                        // that a path with spaces stays one argument.
                        String Args = String.Format(" -j \"{0}\" \"{1}\"", filename, tempJson);
                        var converterProcess = new System.Diagnostics.Process();
                        System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(converterPath)
                        {
                            UseShellExecute = false,
                            CreateNoWindow = true,
                            Arguments = Args
                        };
                        converterProcess.StartInfo = startInfo;
                        converterProcess.Start();
                        // This blocks until the converter exits; its exit code is not read, so the
                        // next step learns of a failed conversion only through what it finds in
                        // the temp file.
                        converterProcess.WaitForExit();
                        converterProcess.Dispose();
                        // The converted copy is read, then removed.
                        try
                        {
                            // The temp file has no .json extension, so the mode is passed
                            // explicitly instead of being resolved from the name.
                            return ReadFromFile(tempJson, SerializationMode.PlainJson);
                        }
                        finally
                        {
                            File.Delete(tempJson);
                        }
                    }
                    // Without a converter the failed read is the caller's error.
                    throw;
                }
                else
                {
                    throw ex;
                }
            }
            // A project read by BinaryFormatter is returned without HydrateProject, since its
            // Bitmaps were stored as objects and not as encoded fields.
            return project;
        }

        /// <summary>
        /// Encodes as lossless PNG for the JSON modes; B64ToBitmap reverses it.
        /// </summary>
        string BitmapToB64(Bitmap bmp)
        {
            string img = null;
            try
            {
                using (System.IO.MemoryStream m = new System.IO.MemoryStream())
                {
                    bmp.Save(m, ImageFormat.Png);
                    img = System.Convert.ToBase64String(m.ToArray());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // A failed encoding fails the save rather than writing the project without it.
                throw;
            }
            return img;
        }

        /// <summary>
        /// Encodes as JPEG at quality 100 for the BSON modes, so images do not come back bit for
        /// bit; First throws if no JPEG encoder is installed.
        /// </summary>
        byte[] BitmapToBytes(Bitmap bmp)
        {
            // A failed encoding fails the save rather than writing the project without it.
            MemoryStream ms = new MemoryStream();
            ImageCodecInfo jpegEncoder = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
            System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
            EncoderParameters myEncoderParameters = new EncoderParameters(1);
            EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, 100L);
            myEncoderParameters.Param[0] = myEncoderParameter;
            bmp.Save(ms, jpegEncoder, myEncoderParameters);
            return ms.ToArray();
        }

        /// <summary>
        /// Returns null instead of throwing on any failure, including a null or malformed string;
        /// this is how an image that was null at save time stays null after a load.
        /// </summary>
        static Bitmap B64ToBitmap(string b64)
        {
            Bitmap png = null;
            try
            {
                // The stream stays open: a bitmap reads from its stream for as long as it lives.
                MemoryStream m = new MemoryStream(Convert.FromBase64String(b64))
                {
                    Position = 0L
                };
                png = (Bitmap)Image.FromStream(m);
            }
            catch
            {
            }
            return png;
        }

        /// <summary>
        /// Returns null on any failure, including a null array, in the same way B64ToBitmap does.
        /// </summary>
        static Bitmap BytesToBitmap(byte[] byteBuffer)
        {
            Bitmap png = null;
            try
            {
                // The stream stays open, as in B64ToBitmap.
                MemoryStream m = new MemoryStream(byteBuffer) { Position = 0L };
                png = (Bitmap)Image.FromStream(m);
            }
            catch
            {
            }
            return png;
        }

        /// <summary>
        /// Changes project in place: PrepProject strips it, the writer for the mode saves it, and
        /// HydrateProject restores its Bitmaps, so the project is usable again only after the last
        /// step has run.
        /// </summary>
        public void SaveToFile(ScratchProject project, SerializationMode mode, string sourceFile, string destFile)
        {
            PrepProject(mode, project);
            string extension = "";
            // A mode extension is added only when saving over the source path; for example, saving
            // a.vsa onto a.vsa in GzippedBson writes a.vsa.bgz and leaves a.vsa untouched, while a
            // different destFile is used unchanged.
            if (sourceFile == destFile)
            {
                switch (mode)
                {
                    case SerializationMode.Bson:
                        extension = ".bson";
                        break;
                    case SerializationMode.PlainJson:
                        extension = ".json";
                        break;
                    case SerializationMode.GzippedJson:
                        extension = ".jzt";
                        break;
                    case SerializationMode.GzippedBson:
                        extension = ".bgz";
                        break;
                }
            }

            // None and BinaryFormatter match no case here, so no file is written for them, though
            // the project is still stripped and then restored.
            switch (mode)
            {
                case SerializationMode.Bson:
                    File.WriteAllBytes(destFile+extension, BsonSerialize(project).ToArray());
                    break;
                case SerializationMode.PlainJson:
                    File.WriteAllText(destFile+extension, JsonSerialize(project));
                    break;
                case SerializationMode.GzippedJson:
                    // The nested usings close the StreamWriter, then the GZipStream, then the
                    // file, so the gzip footer is written before the file is closed.
                    using (System.IO.FileStream destStream = System.IO.File.Create(destFile+extension))
                    {
                        using (GZipStream writer = new GZipStream(destStream, CompressionMode.Compress))
                        {
                            using (StreamWriter sw = new StreamWriter(writer)) {
                                // A default JsonSerializer is used here, so the settings in
                                // JsonSerialize (ignored nulls and defaults, skipped errors) apply
                                // only to PlainJson output.
                                var se = new JsonSerializer();
                                se.Serialize(sw, project);
                            }
                        }
                    }
                    break;
                case SerializationMode.GzippedBson:
                    using (System.IO.FileStream destStream = System.IO.File.Create(destFile+extension))
                    {
                        using (GZipStream writer = new GZipStream(destStream, CompressionMode.Compress))
                        {
                            using (BinaryWriter bw = new BinaryWriter(writer))
                            {
                                // The BsonSerialize bytes are written one at a time into the gzip
                                // stream, giving the same byte sequence that ReadFromFile
                                // decompresses for .bgz.
                                foreach (var b in BsonSerialize(project)) bw.Write(b);
                            }
                        }
                    }
                    break;
            }
            // HydrateProject works on the same object, so the reassignment changes nothing for the
            // caller; it reads back the encoded fields that PrepProject filled.
            project = HydrateProject(mode, project);
        }

        /// <summary>
        /// Produces one BSON document for the whole project, which ReadBson reads back.
        /// </summary>
        public byte[] BsonSerialize(ScratchProject project)
        {
            MemoryStream ms = new MemoryStream();
            using(BsonWriter writer = new BsonWriter(ms))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(writer, project);
                return ms.ToArray();

            }
        }

        public string JsonSerialize(ScratchProject project)
        {
            var ser = new JsonSerializerSettings();
            // Every serialization error is marked handled, so a member that throws is skipped and
            // the rest of the project is still written.
            ser.Error += delegate (object se, Newtonsoft.Json.Serialization.ErrorEventArgs ev) {
                ev.ErrorContext.Handled = true;
            };
            ser.DateFormatHandling = DateFormatHandling.IsoDateFormat;
            ser.MissingMemberHandling = MissingMemberHandling.Ignore;
            ser.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            // Null and default-valued members are left out of the text; ReadJson gives them back
            // as the type's defaults.
            ser.NullValueHandling = NullValueHandling.Ignore;
            ser.DefaultValueHandling = DefaultValueHandling.Ignore;
            ser.ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor;
            return JsonConvert.SerializeObject(project, Formatting.Indented, ser);
        }

        /// <summary>
        /// Mode None means the mode is taken from the extension; an unknown extension leaves it
        /// None, no case matches, and null is returned without hydration.
        /// </summary>
        public static ScratchProject ReadFromFile(string sourceFile, SerializationMode mode = SerializationMode.None)
        {
            ScratchProject project = null;
            if (mode == SerializationMode.None)
            {
                var ext = Path.GetExtension(sourceFile).ToLower();
                switch (ext)
                {
                    case ".json":
                        mode = SerializationMode.PlainJson;
                        break;
                    // .jgz and .jzt both mean gzipped JSON.
                    case ".jgz":
                    case ".jzt":
                        mode = SerializationMode.GzippedJson;
                        break;
                    case ".bson":
                        mode = SerializationMode.Bson;
                        break;
                    case ".bgz":
                        mode = SerializationMode.GzippedBson;
                        break;
                }
            }
            switch (mode)
            {
                case SerializationMode.PlainJson:
                    project = ReadJson(sourceFile);
                    break;
                case SerializationMode.GzippedJson:
                    project = ReadGzJson(sourceFile);
                    break;
                case SerializationMode.Bson:
                    using (Stream sourceStream = File.OpenRead(sourceFile))
                    {
                        project = ReadBson(sourceStream);
                    }
                    break;
                case SerializationMode.GzippedBson:
                    using (Stream sourceStream = File.OpenRead(sourceFile))
                    {
                        using (GZipStream decompressionStream = new GZipStream(sourceStream, CompressionMode.Decompress))
                        {
                            project = ReadBson(decompressionStream);
                        }
                    }
                    break;
            }
            // A reader can return null, for example for an empty JSON file, and hydration would
            // then fail on a null project, so it is skipped.
            if (project != null)
            {
                project = HydrateProject(mode, project);
            }
            return project;
        }

        private static ScratchProject ReadGzJson(string sourceFile)
        {
            using (System.IO.FileStream sourceStream = System.IO.File.OpenRead(sourceFile))
            {
                using (GZipStream decompressionStream = new GZipStream(sourceStream, CompressionMode.Decompress))
                {
                    using (StreamReader sr = new StreamReader(decompressionStream))
                    {
                        var se = new JsonSerializer();
                        return (ScratchProject)se.Deserialize(sr, typeof(ScratchProject));
                    }
                }
            }
        }

        private static ScratchProject ReadJson(string sourceFile)
        {
            var jsonString = File.ReadAllText(sourceFile);
            return JsonConvert.DeserializeObject<ScratchProject>(jsonString);
        }

        /// <summary>
        /// Reads what BsonSerialize writes.
        /// </summary>
        private static ScratchProject ReadBson(Stream source)
        {
            using (BsonDataReader reader = new BsonDataReader(source))
            {
                return new JsonSerializer().Deserialize<ScratchProject>(reader);
            }
        }

        /// <summary>
        /// Moves every Bitmap into its encoded field and nulls the Bitmap, so the JSON or BSON
        /// writer sees only bytes or base64; scanImage is dropped without being encoded, because
        /// HydrateProject rebuilds it from the source image.
        /// </summary>
        private void PrepProject(SerializationMode mode, ScratchProject project)
        {

            if (IsBinaryMode(mode))
            {
                project.srcImageBytes = project.srcImage == null ? null : BitmapToBytes(project.srcImage);
            }
            else
            {
                project.srcImageB64 = project.srcImage == null ? null : BitmapToB64(project.srcImage);
            }
            project.srcImage = null;

            foreach (Scratch trackListScratch in project.scratches)
            {
                if (trackListScratch.scratchData.data != null)
                {
                    // The nine graph lists are cleared so they are not written; HydrateProject
                    // recreates them empty, so their points are not kept in a saved file.
                    trackListScratch.scratchData.data.gTime = null;
                    trackListScratch.scratchData.data.gXLoad = null;
                    trackListScratch.scratchData.data.gZLoad = null;
                    trackListScratch.scratchData.data.gXPos = null;
                    trackListScratch.scratchData.data.gZPos = null;
                    trackListScratch.scratchData.data.gZNCPos = null;
                    trackListScratch.scratchData.data.gSCoF = null;
                    trackListScratch.scratchData.data.gContrast = null;
                    trackListScratch.scratchData.data.gPContrast = null;
                }
                if (IsBinaryMode(mode))
                {
                    trackListScratch.processedImageBytes = trackListScratch.processedImage == null ? null : BitmapToBytes(trackListScratch.processedImage);
                    trackListScratch.preProcessedScratchRegionBytes = trackListScratch.preProcessedScratchRegion == null ? null : BitmapToBytes(trackListScratch.preProcessedScratchRegion);
                }
                else
                {
                    trackListScratch.processedImageB64 = trackListScratch.processedImage == null ? null : BitmapToB64(trackListScratch.processedImage);
                    trackListScratch.preProcessedScratchRegionB64 = trackListScratch.preProcessedScratchRegion == null ? null : BitmapToB64(trackListScratch.preProcessedScratchRegion);
                }
                trackListScratch.processedImage = null;
                trackListScratch.preProcessedScratchRegion = null;
                trackListScratch.scanImage = null;
            }
        }

        /// <summary>
        /// Reverses PrepProject on the same object: it decodes the image fields chosen by mode,
        /// supplies missing load data, recreates the graph lists and clears every encoded field.
        /// </summary>
        private static ScratchProject HydrateProject(SerializationMode mode, ScratchProject project)
        {
            project.srcImage = IsBinaryMode(mode) ? BytesToBitmap(project.srcImageBytes) : B64ToBitmap(project.srcImageB64);
            // The encoded source image is copied to locals before its fields are cleared, because
            // each scratch's scanImage is decoded from it in the loop.
            var srcImageBytes = project.srcImageBytes;
            var srcImageB64 = project.srcImageB64;
            project.srcImageBytes = null;
            project.srcImageB64 = null;

            foreach (Scratch trackListScratch in project.scratches)
            {
                if (trackListScratch.scratchData.data == null)
                {
                    // A scratch saved without load data gets an empty ScratchData, so the graph
                    // lists below always have an object to be set on.
                    trackListScratch.scratchData.data = new ScratchDataViewer.ScratchData();
                }
                trackListScratch.scratchData.data.gTime = new ZedGraph.PointPairList();
                trackListScratch.scratchData.data.gXLoad = new ZedGraph.PointPairList();
                trackListScratch.scratchData.data.gZLoad = new ZedGraph.PointPairList();
                trackListScratch.scratchData.data.gXPos = new ZedGraph.PointPairList();
                trackListScratch.scratchData.data.gZPos = new ZedGraph.PointPairList();
                trackListScratch.scratchData.data.gZNCPos = new ZedGraph.PointPairList();
                trackListScratch.scratchData.data.gSCoF = new ZedGraph.PointPairList();
                trackListScratch.scratchData.data.gContrast = new ZedGraph.PointPairList();
                trackListScratch.scratchData.data.gPContrast = new ZedGraph.PointPairList();
                trackListScratch.processedImage = IsBinaryMode(mode) ? BytesToBitmap(trackListScratch.processedImageBytes) : B64ToBitmap(trackListScratch.processedImageB64);
                trackListScratch.preProcessedScratchRegion = IsBinaryMode(mode) ? BytesToBitmap(trackListScratch.preProcessedScratchRegionBytes) : B64ToBitmap(trackListScratch.preProcessedScratchRegionB64);
                // Each scratch gets its own decode of the project source image rather than a
                // shared Bitmap; three scratches give three separate Bitmaps.
                trackListScratch.scanImage = IsBinaryMode(mode) ? BytesToBitmap(srcImageBytes) : B64ToBitmap(srcImageB64);
                trackListScratch.processedImageB64 = null;
                trackListScratch.processedImageBytes = null;
                trackListScratch.preProcessedScratchRegionB64 = null;
                trackListScratch.preProcessedScratchRegionBytes = null;
                trackListScratch.scanImageB64 = null;
                trackListScratch.scanImageBytes = null;
            }
            return project;
        }

        /// <summary>
        /// True only for Bson and GzippedBson; it decides between JPEG bytes and PNG base64, so
        /// PrepProject and HydrateProject must get the same mode for the images to come back.
        /// </summary>
        private static bool IsBinaryMode(SerializationMode mode)
        {
            switch (mode)
            {
                case SerializationMode.None:
                    return false;

                case SerializationMode.BinaryFormatter:
                    return false;

                case SerializationMode.PlainJson:
                    return false;

                case SerializationMode.GzippedJson:
                    return false;

                case SerializationMode.Bson:
                    return true;

                case SerializationMode.GzippedBson:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Binds only the types that a saved project, its scratches, their load data and its color
        /// profile are written with.
        /// </summary>
        private sealed class ProjectBinder : SerializationBinder
        {
            /// <summary>
            /// Dictionary, KeyValuePair and the default comparer types are listed because a
            /// serialized Dictionary also stores its comparer and its entries as a KeyValuePair
            /// array.
            /// </summary>
            private static readonly HashSet<Type> AllowedTypes = new HashSet<Type>
            {
                typeof(ScratchProject),
                typeof(Scratch),
                typeof(List<Scratch>),
                typeof(ScratchInfo),
                typeof(ScratchDataViewer.ScratchData),
                typeof(AnalysisMode),
                typeof(ColorProfile),
                typeof(Bitmap),
                typeof(Point),
                typeof(Rectangle),
                typeof(List<double>),
                typeof(double[]),
                typeof(double[,]),
                typeof(ZedGraph.PointPair),
                typeof(ZedGraph.PointPair[]),
                typeof(ZedGraph.PointPairList),
                typeof(Dictionary<string, string>),
                typeof(KeyValuePair<string, string>),
                typeof(KeyValuePair<string, string>[]),
                typeof(Dictionary<int, List<double>>),
                typeof(Dictionary<int, double>),
                typeof(KeyValuePair<int, List<double>>),
                typeof(KeyValuePair<int, List<double>>[]),
                typeof(KeyValuePair<int, double>),
                typeof(KeyValuePair<int, double>[]),
                EqualityComparer<string>.Default.GetType(),
                EqualityComparer<int>.Default.GetType()
            };

            /// <summary>
            /// Resolves the name without throwing, then accepts it only if the set contains it; an
            /// unresolved or unlisted name throws, and DeSerializeObject's catch turns that into
            /// the converter fallback or a rethrow.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && AllowedTypes.Contains(type))
                    return type;

                throw new SerializationException("Unexpected type in project: " + typeName);
            }
        }
    }
}
