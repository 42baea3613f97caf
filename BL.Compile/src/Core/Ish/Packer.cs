/*
 * Turns a BL document, or an already built CP document, into packed partition images of a
 * codeplug. Each public pack call opens one reader/writer/logger provider per partition, builds a
 * shared PackUnpackContext and a CP writer, runs a fixed sequence of visitors over the BL and CP
 * documents, and finally packs the CP document with PackCPValueVisitor. The CP document held in
 * cpDOC is shared by all calls and is not reset between them, while codeplug and ioProviders are
 * set at the start of a call. The finally block closes providers and clears codeplug even when
 * packing fails. Every failure leaves the public methods as a PackUnpackException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Globalization;

using BL.Core.Interface;

using BL.Compile.Core.CPHandler;
using BL.Compile.Core.CPVisitor;
using BL.Compile.Core.BLVisitor;
using BL.Compile.Core.Ish.Exceptions;
using BL.Compile.Core.Ish.Loggers;



using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;


namespace BL.Compile.Core.Ish
{
	/// <summary>
	/// Represents a packer.
	/// </summary>
	public class Packer : Transformer
	{
		#region Private Fields

		/// <summary>
		/// Handed to every PackUnpackContext so the pack visitors can compute CRC16 fields.
		/// </summary>
		private Crc16Generator crcGenerator;
		#endregion

		/// <summary>
		/// Static, so one switch is shared by every Packer and is replaced each time a Packer is
		/// constructed.
		/// </summary>
		private static BooleanSwitch LoggingSwitch;

		#region Private Constants

		private const int ItemHeaderSize = 6;
		private const int ItemStructIndicatorSize = 1;

		private const int CompositeStandardFieldsSize = 0;

		private const int ElhStandardFieldsSize = 18;

		private const int EllStandardFieldsSize = 6;

		private const int CrcSize = 2;

		private const int ItemTypeOffset = 0;
		private const int ItemIdOffset = 2;
		private const int ItemSizeOffset = 4;
		private const int ItemStructureIndicatorOffset = 6;
		private const int ItemDataOffset = 7;

		#endregion



		/// <summary>
		/// Maps each partition type to its IO provider.
		/// </summary>
		private Dictionary<PartitionType, IIOProvider> ioProviders;

		/// <summary>
		/// current codeplug to pack.
		/// </summary>
		private Codeplug codeplug;

		/// <summary>
		/// The CP document that visitors fill and PackCPDocument packs; it is kept across calls.
		/// </summary>
		private ICPDocument cpDOC;
		#region Public Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Packer"/> class.
		/// </summary>
		/// <param name="crcGenerator">The CRC16 generator.</param>
		/// <param name="isBigEndian">if set to <see langword="false"/> if the packer needs to pack bytes in LittleEnidan.</param>
		/// <param name="validateChecksum">if set to <see langword="true" /> if the packer must check the checksum when unpack a CRC field.</param>
		public Packer(Crc16Generator crcGenerator, ICPDocument cpDoc, BL.Compile.Core.Interface.IContextHelper fldFinder, bool isBigEndian, bool validateChecksum)
		{
			this.crcGenerator = crcGenerator;
			this.cpDOC = cpDoc;
			this.contextHelper = fldFinder;
			this.isBigEndian = isBigEndian;
			this.validateChecksum = validateChecksum;
			// The default value "False" keeps file logging off unless the LogPacking switch is
			// enabled in configuration.
			LoggingSwitch = new BooleanSwitch("LogPacking", "Enable/disable logging of pack output", "False");
		}


		#endregion

		#region Private Methods, logging/utility

		/// <summary>
		/// Replaces the provider map on each call, so only the partitions of the current codeplug
		/// are reachable; reader and writer wrap the same partition image with the same byte order.
		/// </summary>
		private void OpenPartitionIOProviders(Codeplug codeplug)
		{
			ioProviders = new Dictionary<PartitionType, IIOProvider>();

			foreach (Partition partition in codeplug.Partitions)
			{
				// GetName returns null for a value not defined in PartitionType, and Enum.Parse
				// then throws; otherwise typeId is simply the enum's numeric value and typeName is
				// used for the log file name.
				string typeName = System.Enum.GetName(typeof(PartitionType), partition.PartitionType);
				int typeId = (int)System.Enum.Parse(typeof(PartitionType), typeName);

				ByteBufferStreamReader reader = new ByteBufferStreamReader(partition.Image, isBigEndian);
				ByteBufferStreamWriter writer = new ByteBufferStreamWriter(partition.Image, isBigEndian);
				IPartitionLogger partitionLogger = OpenPartitionLogger(typeName, typeId);
				PartitionIOProvider ioProvider = new PartitionIOProvider(partition.PartitionType, reader, writer, partitionLogger);
				// Dictionary.Add throws on a duplicate key, so a codeplug with two partitions of
				// the same type fails here.
				ioProviders.Add(ioProvider.PartitionType, ioProvider);
			}
		}

		private void ClosePartitionIOProviders()
		{
			// Only file loggers are closed; when the switch is off the providers hold MemoryLogger
			// instances and nothing is closed.
			if (LoggingSwitch.Enabled)
			{
				foreach (PartitionIOProvider ioProvider in ioProviders.Values)
				{
					ClosePartitionLogger(ioProvider);
				}
			}
		}

		private IPartitionLogger OpenPartitionLogger(string partitionName, int partitionId)
		{
			IPartitionLogger partitionLogger = null;

			if (LoggingSwitch.Enabled)
			{
				// The file goes in the current working directory as
				// "{name}_Partition_Pack_Output.xml" and an earlier file of that name is deleted
				// so each run starts fresh.
				string filepath = string.Format(CultureInfo.InvariantCulture, @".\{0}_Partition_Pack_Output.xml", partitionName);
				if (File.Exists(filepath))
					File.Delete(filepath);
				partitionLogger = new PartitionLogger(filepath);
			}
			else
			{
				partitionLogger = new Engine.Loggers.MemoryLogger();
			}

			// Every logger, file or memory, starts with a partition record at offset 0 carrying
			// the numeric type id.
			partitionLogger.WriteStartPartition(partitionName, 0, partitionId);
			return partitionLogger;
		}

		private void ClosePartitionLogger(PartitionIOProvider ioProvider)
		{
			if (ioProvider.Logger != null)
				ioProvider.Logger.Close();
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// The visitor order matters: CreateCPRecordVisitor must run first because the split
		/// resolver and the complex field converter consume the relocate fields, locators, host
		/// params and reference tracker it collects, and they are used inside its using block
		/// before it is disposed. A null doc fails at doc.ProductLine and is reported wrapped.
		/// </summary>
		public void PackBLDoc2PBA(Codeplug codeplug, IBLDocument doc)
		{
			if (codeplug == null)
				throw new PackUnpackException("Compile process aborted", new ArgumentNullException("codeplug"));

			try
			{
				OpenPartitionIOProviders(codeplug);
				this.codeplug = codeplug;
				PackUnpackContext packContext = new PackUnpackContext()
				{
					ioProviders = this.ioProviders,
					crcGenerator = this.crcGenerator,
					isBigEndian = this.isBigEndian,
					validateChecksum = this.validateChecksum,
					codeplug = this.codeplug,
					productFamily = doc.ProductLine
				};

				BL.Compile.Core.Utility.LogHelper logHelper = new BL.Compile.Core.Utility.LogHelper();
				ICPWriter cpWriter = BL.Compile.Core.CPHandler.CPWriterFactory.CreateCPWriter(packContext, this.contextHelper, logHelper);

				using (CreateCPRecordVisitor cpVisitor = new CreateCPRecordVisitor(this.cpDOC, this.contextHelper, cpWriter))
				{
					doc.Root.Accept(cpVisitor);
					using (BL.Compile.Engine.CPVisitor.CleanupCPDocVisitor cleanupVisitor = new BL.Compile.Engine.CPVisitor.CleanupCPDocVisitor())
					{
						this.cpDOC.Accept(cleanupVisitor, null);
					}

					using (ResolveBLSplitTargetSetVisitor resolveBLSplitTargetSetVisitor = new ResolveBLSplitTargetSetVisitor(
						cpVisitor.RelocateFields,
						cpVisitor.FieldLocators,
						cpVisitor.FieldHostParams
						))
					{
						doc.Root.Accept(resolveBLSplitTargetSetVisitor);
					}
					using (CompleteCPStructureVisitor cleanUpVisitor = new CompleteCPStructureVisitor(this.codeplug))
					{
						this.cpDOC.Accept(cleanUpVisitor, null);
					}

					using (ConvertComplexFieldVisitor convertVisitor = new ConvertComplexFieldVisitor(cpVisitor.ReferenceTracker))
					{
						this.cpDOC.Accept(convertVisitor, this.codeplug);
					}

				}

				this.PackCPDocument(this.codeplug, doc, packContext, cpWriter, logHelper);
			}
			catch (Exception ex)
			{
				// Rethrowing PackUnpackException as is keeps it from being wrapped a second time;
				// any other exception is wrapped with the abort message.
				if (ex is PackUnpackException)
					throw;

				throw new PackUnpackException("Compile process aborted" + ex.Message, ex);
			}
			finally
			{
				// Runs on success and failure, so this.codeplug never outlives a call.
				ClosePartitionIOProviders();
				this.codeplug = null;
			}
		}

		public void PackBLDoc2XML(IBLDocument doc)
		{
		}

		/// <summary>
		/// Skips building the CP document and packs the existing cpDOC after prefixing its instance
		/// sets; the product family comes from cpDOC rather than from the BL document.
		/// </summary>
		public void PackCPDoc2PBA(Codeplug codeplug, IBLDocument bldoc_onlyMVO)
		{
			if (codeplug == null)
				throw new PackUnpackException("Compile process aborted", new ArgumentNullException("codeplug"));

			try
			{
				OpenPartitionIOProviders(codeplug);
				this.codeplug = codeplug;
				PackUnpackContext packContext = new PackUnpackContext()
				{
					ioProviders = this.ioProviders,
					crcGenerator = this.crcGenerator,
					isBigEndian = this.isBigEndian,
					validateChecksum = this.validateChecksum,
					codeplug = this.codeplug,
					productFamily = this.cpDOC.ProductFamily
				};

				BL.Compile.Core.Utility.LogHelper logHelper = new BL.Compile.Core.Utility.LogHelper();
				ICPWriter cpWriter = BL.Compile.Core.CPHandler.CPWriterFactory.CreateCPWriter(packContext, this.contextHelper, logHelper);

				// prefix the mvo instance set, and other optional instance set from cpa doc.
				using (BL.Compile.Engine.CPVisitor.PrefixCPDocumentVisitor prefixVisitor = new BL.Compile.Engine.CPVisitor.PrefixCPDocumentVisitor())
				{
					this.cpDOC.Accept(prefixVisitor, this.codeplug);
				}

				// The BL document is passed through only to PackCPValueVisitor.
				this.PackCPDocument(this.codeplug, bldoc_onlyMVO, packContext, cpWriter, logHelper);
			}
			catch (Exception ex)
			{
				if (ex is PackUnpackException)
					throw;

				throw new PackUnpackException("Compile process aborted" + ex.Message, ex);
			}
			finally
			{
				ClosePartitionIOProviders();
				this.codeplug = null;
			}
		}

		/// <summary>
		/// Runs the same build sequence as PackBLDoc2PBA without packing; the context gets no
		/// product family, and the providers and this.codeplug are left as set because there is no
		/// finally block.
		/// </summary>
		private void CreateCPDocument(Codeplug codeplug, IBLDocument doc)
		{
			CreateCPRecordVisitor cpVisitor = null;
			ResolveBLSplitTargetSetVisitor resolveSplitVisitor = null;
			ConvertComplexFieldVisitor convertVisitor = null;
			CompleteCPStructureVisitor cleanUpVisitor = null;

			this.OpenPartitionIOProviders(codeplug);
			this.codeplug = codeplug;
			PackUnpackContext packContext = new PackUnpackContext() ;
			packContext.ioProviders = this.ioProviders;
			packContext.crcGenerator = this.crcGenerator;
			packContext.isBigEndian = this.isBigEndian;
			packContext.validateChecksum = this.validateChecksum;
			packContext.codeplug = this.codeplug;
			BL.Compile.Core.Utility.LogHelper logHelper = new BL.Compile.Core.Utility.LogHelper();
			ICPWriter cpWriter = BL.Compile.Core.CPHandler.CPWriterFactory.CreateCPWriter(packContext, this.contextHelper, logHelper);

			using (cpVisitor = new CreateCPRecordVisitor(this.cpDOC, this.contextHelper, cpWriter))
			{
				doc.Root.Accept(cpVisitor);
				using (BL.Compile.Engine.CPVisitor.CleanupCPDocVisitor cleanupVisitor = new BL.Compile.Engine.CPVisitor.CleanupCPDocVisitor())
				{
					this.cpDOC.Accept(cleanupVisitor, null);
				}

				using (resolveSplitVisitor = new ResolveBLSplitTargetSetVisitor(
					cpVisitor.RelocateFields,
					cpVisitor.FieldLocators,
					cpVisitor.FieldHostParams
					))
				{
					doc.Root.Accept(resolveSplitVisitor);
				}

				using (cleanUpVisitor = new CompleteCPStructureVisitor(this.codeplug))
				{
					this.cpDOC.Accept(cleanUpVisitor, null);
				}

				using (convertVisitor = new ConvertComplexFieldVisitor(cpVisitor.ReferenceTracker))
				{
					this.cpDOC.Accept(convertVisitor, this.codeplug);
				}
			}
		}

		private void PackCPDocument(Codeplug codeplug,
									IBLDocument blDoc,
									PackUnpackContext context,
									ICPWriter cpWriter,
									BL.Compile.Core.Utility.LogHelper logHelper
									)
		{
			// The context helper adjusts the CP document before the pack visitor walks it, so
			// packing sees the adjusted tree.
			this.contextHelper.FixCPDocumentOnPacking(this.cpDOC);
			using (PackCPValueVisitor packVisitor = new PackCPValueVisitor(context,cpWriter, blDoc, this.contextHelper, logHelper))
			{
				// The codeplug is the visit argument, giving the pack visitor the target
				// partitions alongside the context's IO providers.
				this.cpDOC.Accept(packVisitor, codeplug);
			}
		}
		#endregion
	}
}
