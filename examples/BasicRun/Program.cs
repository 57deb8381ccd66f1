/*
 * Runs one Basic test from the command line and prints its results. Main checks the arguments and
 * turns the outcome into an exit code, while Run does the work in order: it opens the database,
 * logs in, adds a protocol and reads it back, fills a new result from a readings file, prints each
 * test time's grid and statistics, then stores the result and lists every stored result. Print
 * writes a DataTable as tab-separated text.
 */
using System;
using System.Data;
using System.IO;
using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Database;
using GARDETRA.MicrotoxOmni.Core.Format;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;
using GARDETRA.MicrotoxOmni.Core.UserMgmt;

namespace GARDETRA.MicrotoxOmni.Examples
{
	/// <summary>
	/// Plays the program for one Basic test: logs in, adds the protocol, puts a file of readings
	/// into the run's result, prints each test time's grid and statistics, stores the result and
	/// lists the stored results.
	/// </summary>
	class BasicRun
	{
		static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("usage: mono BasicRun.exe DATABASE READINGS [PASSWORD]");
				// Exit code 2 marks a usage error, 1 a caught failure and 0 success.
				return 2;
			}
			try
			{
				// Without a third argument the password is "admin".
				Run(args[0], args[1], args.Length > 2 ? args[2] : "admin");
				return 0;
			}
			catch (MicrotoxOmniException e)
			{
				Console.Error.WriteLine(e.GetErrorDisplayString());
			}
			catch (FileNotFoundException e)
			{
				Console.Error.WriteLine(e.Message);
			}
			// Any other exception type is not caught here and leaves Main.
			return 1;
		}

		static void Run(string database, string readingsFile, string password)
		{
			OmniDatabase.CreateInstance(database);
			UserAccountManager.Instance().UserLogin("Admin", password);

			BasicTestProtocol protocol = new BasicTestProtocol(0, "EXAMPLE");
			protocol.ProtocolType = ProtocolEnum.Basic;
			protocol.TestName = "Basic 80%";
			protocol.TestTime1 = 5;
			protocol.TestTime2 = 15;
			protocol.Controls = 1;
			protocol.ControlReps = 1;
			protocol.Samples = 1;
			protocol.Replicates = 1;
			protocol.Dilutions = 4;
			protocol.InitialConcentration = 80;
			protocol.DilutionFactor = 2;
			protocol.ConcentrationUnits = "%";
			protocol.Validate();
			int id = ProtocolDefinitionRepository.Instance().AddProtocol(protocol);

			// The run works from the stored copy under its new id, validated again, not from the
			// protocol object built above.
			TestProtocol loaded = ProtocolDefinitionRepository.Instance().GetProtocol(id, "EXAMPLE");
			loaded.Validate();
			Console.WriteLine("Protocol " + id + ": " + loaded.TestName);

			// Create returns one result per sample name, so index 0 is the result for the single
			// name given.
			SampleResult result = SampleResultRepository.Instance().Create(loaded,
				new string[] { "River water" }, "Example lab", 0, "")[0];
			foreach (string line in File.ReadAllLines(readingsFile))
			{
				string[] f = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				// For example "3 C 0 95.5" yields Reading(3, Control, 0, 95.5, 0, 0); blank lines,
				// short lines and lines starting with # are skipped.
				if (f.Length < 4 || f[0].StartsWith("#"))
				{
					continue;
				}
				// Any second field other than "C" is read as a sample.
				ReadingTypes type = f[1] == "C" ? ReadingTypes.Control : ReadingTypes.Sample;
				result.AddReading(new Reading(int.Parse(f[0]), type, int.Parse(f[2]), double.Parse(f[3]), 0, 0));
			}

			SampleResultFormatter formatter = new SampleResultFormatter(result);
			formatter.CreateFormatObjects();
			for (int i = 0; i < loaded.TestTimeCount; i++)
			{
				Console.WriteLine();
				Console.WriteLine("Test time " + loaded.GetTestTime(i) + " min");
				Print(formatter.GridFormats[i].GetDataTable());
				Console.WriteLine(formatter.StatFormats[i].GetStatistics());
			}

			SampleResultRepository.Instance().Store(result);
			Console.WriteLine("Stored results:");
			foreach (SampleResult stored in SampleResultRepository.Instance().GetSampleResultList())
			{
				Console.WriteLine(stored.ResultID + "\t" + stored.TestDate + "\t" + stored.SampleName + "\t" + stored.ProtocolTestName);
			}
		}

		/// <summary>
		/// The header line leaves a trailing tab after each column name.
		/// </summary>
		static void Print(DataTable table)
		{
			foreach (DataColumn column in table.Columns)
			{
				Console.Write(column.ColumnName + "\t");
			}
			Console.WriteLine();
			foreach (DataRow row in table.Rows)
			{
				Console.WriteLine(string.Join("\t", row.ItemArray));
			}
		}
	}
}
