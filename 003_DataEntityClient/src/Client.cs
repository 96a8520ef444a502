/*
 * Program entry point whose Main, marked single-threaded apartment, performs no work.
 */
using System;
using DataEntity.ORM;
using Sol.Model;

namespace DataEntityClient
{
	class Client
	{
		[STAThread]
		static void Main(string[] args)
		{
		}
	}
}
