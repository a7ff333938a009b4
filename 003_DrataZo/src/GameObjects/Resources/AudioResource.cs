/*
 * Works out where a sound's files sit inside the project and converts audio between formats on
 * disk. Each path joins the project path, the sounds folder and a file name. The ogg and music
 * paths fall back to the resource's own file when no record is set. ConvertAudio turns one input
 * file into a FileRecord that describes the converted output. It converts again only when that
 * output is missing or older than the input, and it shows converter errors in a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Threading;
using System.Xml.Serialization;
using DrataZo.Utility;
using DrataZo.UI;

namespace DrataZo.GameObjects.Resources {
    public abstract class AudioResource : Resource {
        [XmlElement("ogg")]
        public FileRecord OggFileRecord { get; set; }
        [XmlElement("music")]
        public FileRecord MusicFileRecord { get; set; }

        public override string Type {
            get { return m_type; }
        }

        /// <summary>
        /// Without an ogg record, the extension of the resource's file is swapped for .ogg, so
        /// theme.wav resolves to theme.ogg in the sounds folder.
        /// </summary>
        public virtual string FullPathOfOgg {
            get {
                if (OggFileRecord != null) {
                    return ProjectManager.Instance.FullProjectPath + Globals.GSSoundsPath + OggFileRecord.Name;
                } else {
                    return ProjectManager.Instance.FullProjectPath + Globals.GSSoundsPath + m_file.Name.Remove(m_file.Name.LastIndexOf(".")) + ".ogg";
                }
            }
        }

        public virtual string FullPathOfMusic {
            get {
                if (MusicFileRecord != null) {
                    return ProjectManager.Instance.FullProjectPath + Globals.GSSoundsPath + MusicFileRecord.Name;
                } else {
                    return ProjectManager.Instance.FullProjectPath + Globals.GSSoundsPath + m_file.Name;
                }
            }
        }

        protected AudioResource() {
        }

        /// <summary>
        /// Checks only that the named file exists in the project's sounds folder; the content is
        /// not examined.
        /// </summary>
        public bool ValidateAudioAsset(FileRecord file) {
            string absoluteFilePath = ProjectManager.Instance.FullProjectPath + Globals.GSSoundsPath + file.Name;
            return File.Exists(absoluteFilePath);
        }

        /// <summary>
        /// Returns null when the input is missing or zero bytes long, when the target is not M4A,
        /// OGG or WAV, or when no output file exists afterwards; otherwise the record holds the
        /// output name and its byte length as a string. With no input name given, the resource's
        /// own file in the sounds folder is read.
        /// </summary>
        public FileRecord ConvertAudio(AudioFormatType from, AudioFormatType to, string _inputFileName=null, string _outputPath=null) {
            FileRecord fileDetails = null;
            string inputFile = _inputFileName == null ? ProjectManager.Instance.FullProjectPath + Globals.GSSoundsPath + m_file.Name : _inputFileName;

            if(File.Exists(inputFile)){
                
                FileInfo inputInfo = new FileInfo(inputFile);
                
                if (inputInfo.Length > 0) {
                    fileDetails = new FileRecord();

                    // Only the input's base name is kept, so theme.wav converted to OGG becomes
                    // theme.ogg whatever folder the input came from.
                    switch (to) {
                        case AudioFormatType.M4A:
                            fileDetails.Name = inputInfo.Name.Remove(inputInfo.Name.LastIndexOf(".")) + ".m4a";
                            break;
                        case AudioFormatType.OGG:
                            fileDetails.Name = inputInfo.Name.Remove(inputInfo.Name.LastIndexOf(".")) + ".ogg";
                            break;
                        case AudioFormatType.WAV:
                            fileDetails.Name = inputInfo.Name.Remove(inputInfo.Name.LastIndexOf(".")) + ".wav";
                            break;
                        default:
                            return null;
                    }
                    
                    // The sounds folder and file name are appended directly, so a supplied output
                    // path gets the same layout as the project.
                    string outputFile = _outputPath == null ? ProjectManager.Instance.FullProjectPath : _outputPath;
                    
                    outputFile += Globals.GSSoundsPath+fileDetails.Name;
                    
                    // Conversion is skipped when an output already exists and was created no
                    // earlier than the input's last write, so an unchanged source is converted
                    // once.
                    if (!File.Exists(outputFile) || File.GetCreationTime(outputFile) < File.GetLastWriteTime(inputFile)) {
                        string result;

                        using (new LongOperationFeedback("One moment...")) {
                            result = AudioConverter.ConvertAudio(inputFile, outputFile, from, to);
                        }
                        // A non-empty string from the converter is taken as an error message and
                        // localized before display.
                        if (!string.IsNullOrEmpty(result)) {
                            MessageBox.Show(UtilityMethods.ToLocalizedString(result),
                                UtilityMethods.ToLocalizedString("Error"), 
                                MessageBoxButton.OK,
                                MessageBoxImage.Hand);
                        }
                    }
                    if (File.Exists(outputFile)) {
                        FileInfo outputInfo = new FileInfo(outputFile);
                        fileDetails.Size = outputInfo.Length.ToString();
                    } else {
                        fileDetails = null;
                    }
                }
            }
            return fileDetails;
        }
        
        private static ThreadStart DumpStream(TextReader reader, Resource reference) {
            return () => {
                string output;
                
                while ((output = reader.ReadLine()) != null) {
                    reference.ErrorOutput = output;
                }
            };
        }
        
        /// <summary>
        /// Subclasses supply the overload that takes only the target format.
        /// </summary>
        public abstract FileRecord ConvertAudio(AudioFormatType to);
    }
}
