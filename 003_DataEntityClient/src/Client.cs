using System;
using DataEntity.DataBase;
using DataEntity.ORM;
using DataEntity.ORM.DynamicModel;
using DataEntityClient.Model;

namespace DataEntityClient
{
	/// <summary>
	/// The entry point is empty, so running this client does nothing beyond loading the types.
	/// </summary>
	class Client
	{
		[STAThread]
		static void Main(string[] args)
		{
		}
	}
}
