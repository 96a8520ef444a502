/*
 * Generates C# source text for an entity class and a companion static helper class from a
 * DataTable's schema, using CodeDom. Both public entry points hand a writer to GenerateCodeFor:
 * CreateEntityClassFile writes the result to a .cs file and returns its path, and
 * GetCodeTextForEntityClass returns the text itself. The table must carry "ClassName" and
 * "Comments" extended properties. Each column's Caption becomes a constant, a backing field and a
 * property. Columns with a "Key" extended property become the parameters of the single-entity
 * lookup method. The generated code names EntityObject, RetrieveCriteria and EntityContainer only
 * as text, so the namespaces passed in usingNameSpaces must declare them.
 */
using System;
using System.Reflection;
using System.IO;
using System.Data;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;

namespace DataEntity.WebUI
{
	/// <summary>
	/// EntityClassBuilder 实体类生产类
	/// </summary>
	public class EntityClassBuilder
	{
		public EntityClassBuilder() {}

		/// <summary>
		/// 生成实体类文件
		/// </summary>
		/// <param name="table">数据集</param>
		/// <param name="ns">指定实体类所属的命名空间</param>
		/// <param name="usingNameSpaces">实体类要引用的命名空间</param>
		/// <param name="filePath">类生成路径</param>
		/// <returns>生成的C#源码文件</returns>
		public static string CreateEntityClassFile(DataTable table, string ns, string[] usingNameSpaces, string filePath)
		{
			// The extended properties collection returns null for a missing key, so a table
			// without "ClassName" fails here with a NullReferenceException before any file is
			// created.
			string className=table.ExtendedProperties["ClassName"].ToString();
			// The path is built by plain concatenation, so filePath must end with a directory
			// separator; for example "C:\out\" and "UserEntity" give "C:\out\UserEntity.cs". The
			// variable now holds the full path, and that path is what the method returns.
			className=filePath+className+".cs";

			//创建一个TextWriter
			//用于写出源代码
			TextWriter tw = new StreamWriter(className,false);
			// The finally block closes the file even when generation throws, so the handle is
			// released; in that case the file may be left partly written.
			try
			{
				//调用GenerateCodeFor函数
				//生成C#类并输出
				GenerateCodeFor(tw,table,ns,usingNameSpaces);
			}
			finally
			{
				//关闭流
				tw.Close();
			}

			// Returns the full file path, not the bare class name.
			return className;
		}

		//construct a class for a data table 
		private static void GenerateCodeFor(TextWriter w, DataTable table, string nameSpace, string[] usingNameSpaces)
		{
			// The same lookup the caller did. The helper class name appends "Action", so
			// "UserEntity" yields "UserEntityAction".
			string className=table.ExtendedProperties["ClassName"].ToString();
			string actionClassName=className + "Action";

			// The generator obtained here does nothing until the end of the method, when it
			// renders the whole compile unit into the writer.
			CSharpCodeProvider codeProvider = new CSharpCodeProvider(); 
			//provide c# genorator
			ICodeGenerator codeGen = codeProvider.CreateGenerator(); 

			//创建CodeDom根节点
			CodeCompileUnit compileUnit = new CodeCompileUnit();

			////////////////////////////////////
			//创建指定名称的命名空间
			CodeNamespace eclassNamespace = new CodeNamespace(nameSpace);

			//版权注释
			eclassNamespace.Comments.Clear();
			// These lines are emitted as ordinary line comments above the namespace declaration.
			// The user-name and time lines make the output differ between runs, even for the same
			// table.
			eclassNamespace.Comments.Add(new CodeCommentStatement("-------------------------------------------------------------",false));
			eclassNamespace.Comments.Add(new CodeCommentStatement("",false));
			eclassNamespace.Comments.Add(new CodeCommentStatement("            Powered By： SR3.1(SmartRobot For SmartPersistenceLayer 3.1) 林风",false));
			eclassNamespace.Comments.Add(new CodeCommentStatement("            Created By： " + System.Environment.UserName,false));
			eclassNamespace.Comments.Add(new CodeCommentStatement("            Created Time： " + System.DateTime.Now.ToString(),false));
			eclassNamespace.Comments.Add(new CodeCommentStatement("",false));
			eclassNamespace.Comments.Add(new CodeCommentStatement("-------------------------------------------------------------",false));

			//添加命名空间
			compileUnit.Namespaces.Add(eclassNamespace);

			//动态加载引用空间
			for(int i=0;i<usingNameSpaces.Length;i++)
				eclassNamespace.Imports.Add(new CodeNamespaceImport(usingNameSpaces[i]));
			
			///////////////////////////////////
			//内容创建初始化		
			CodeCommentStatement comment = new CodeCommentStatement("<summary>" + table.ExtendedProperties["Comments"].ToString() + "</summary>",true);

			//创建Entity类（代码实体类）
			//创建指定名称的类
			CodeTypeDeclaration eclass = new CodeTypeDeclaration(className);
			// The entity is emitted as a public, Serializable subclass of EntityObject.
			eclass.IsClass = true;
			//添加到XxxEntity类的摘要注释
			eclass.Comments.Add(comment);
			//添加到命名空间
			eclassNamespace.Types.Add(eclass);
			//指定类基础类
			eclass.BaseTypes.Add("EntityObject");
			//向类中添加特性
			eclass.TypeAttributes = TypeAttributes.Public;

			//添加类特性
			eclass.CustomAttributes.Add(new CodeAttributeDeclaration("Serializable"));

			//创建XxxxAction类（实体操作类）
			//创建指定名称的类
			CodeCommentStatement comment_action = new CodeCommentStatement(className + "执行类",true);
			// The helper class is public abstract and gets only a private constructor below, so
			// callers cannot create it; it serves only as a holder for the static methods added
			// later.
			CodeTypeDeclaration eAction = new CodeTypeDeclaration(actionClassName);
			eAction.IsClass = true;
			//添加到XxxxAction类的摘要注释
			eAction.Comments.Add(comment_action);
			//添加到命名空间
			eclassNamespace.Types.Add(eAction);
			//向类中添加特性
			eAction.TypeAttributes = TypeAttributes.Abstract | TypeAttributes.Public;

			//添加字段：字段名、字段摘要、字段类型
			for (int i = 0; i < table.Columns.Count; i++)
			{
				//创建字段
				CodeMemberField mField = new CodeMemberField();
				// The constant name is "__" plus the upper-cased caption; for example, caption
				// "UserId" gives the constant __USERID.
				mField.Name = "__" + table.Columns[i].Caption.ToUpper();
				if(mField.Name==table.Columns[i].Caption)
					mField.Name = mField.Name + "_";
				// The constant's value is the caption exactly as written, so code can refer to
				// column names through these constants.
				mField.InitExpression = new CodePrimitiveExpression(table.Columns[i].Caption);
				// Const combined with Public makes CodeDom emit a public const string member.
				mField.Attributes = MemberAttributes.Const | MemberAttributes.Public;
				mField.Type = new CodeTypeReference(typeof(string));
				//摘要注释
				comment = new CodeCommentStatement("<summary>" + table.Columns[i].Caption + "</summary>",true);
				mField.Comments.Add(comment);
				//添加到类型
				eclass.Members.Add(mField);
			}

			//实体类成员中添加成员字段

			CodeVariableReferenceExpression exp2 = new CodeVariableReferenceExpression("new DateTime(1900,1,1)");

			for (int i = 0;i < table.Columns.Count; i++)
			{
				//创建字段
				CodeMemberField mField = new CodeMemberField();
				mField.Name = "m_" + table.Columns[i].Caption;
				// Backing fields are private and non-virtual. Each is named "m_" plus the caption,
				// which is the name the property accessors below refer to.
				mField.Attributes = MemberAttributes.Private | MemberAttributes.Final;
				mField.Type = new CodeTypeReference(table.Columns[i].DataType);
				// The type check compares the full type name as text. Only DateTime fields get an
				// initializer, the raw snippet "new DateTime(1900,1,1)", which the generator
				// writes verbatim because it is wrapped as a variable reference.
				if(table.Columns[i].DataType.ToString()=="System.DateTime")
					mField.InitExpression = exp2;
				//添加到类型
				eclass.Members.Add(mField);
			}
			
			//添加构造函数
			CodeConstructor constructor = new CodeConstructor();
			// This is a public parameterless constructor with an empty body.
			constructor.Name = className;
			constructor.ReturnType = null;
			constructor.Attributes = MemberAttributes.Public;
			//摘要注释
			comment = new CodeCommentStatement("<summary>构造函数</summary>",true);
			constructor.Comments.Add(comment);
			eclass.Members.Add(constructor);
			
			CodeConstructor constructor_Action  = new CodeConstructor();
			constructor_Action.Name = actionClassName;
			constructor_Action.ReturnType = null;
			// A private constructor replaces the default public one, so the helper class cannot be
			// created from outside.
			constructor_Action.Attributes = MemberAttributes.Private;
			eAction.Members.Add(constructor_Action);
			
			//实体类成员中添加属性
			for (int i = 0; i < table.Columns.Count; i++)
			{
				//创建属性
				CodeMemberProperty mProperty = new CodeMemberProperty();
				// The property name is the caption exactly, so every caption must be a valid C#
				// identifier. The getter returns this.m_Caption and the setter assigns value to
				// it, with no other logic.
				mProperty.Name = table.Columns[i].Caption;
				mProperty.Attributes = MemberAttributes.Public | MemberAttributes.Final;
				mProperty.Type = new CodeTypeReference(table.Columns[i].DataType);
				mProperty.GetStatements.Add(
					new CodeMethodReturnStatement(
					new CodeFieldReferenceExpression(new CodeThisReferenceExpression(),"m_" + table.Columns[i].Caption)
					)
					);

				mProperty.SetStatements.Add(
					new CodeAssignStatement(
					new CodeFieldReferenceExpression(new CodeThisReferenceExpression(),"m_" + table.Columns[i].Caption)
					,
					new CodeArgumentReferenceExpression("value")
					)
					);

				comment = new CodeCommentStatement("<summary>属性" + mProperty.Name +  " </summary>",true);
				mProperty.Comments.Add(comment);
				eclass.Members.Add(mProperty);

			}
			#region Action类中添加方法
			// Save(obj) is a public static void method, because ReturnType is null. Its
			// if-condition "obj!=null" is raw text, so a null argument does nothing.
			CodeMemberMethod myMethod = new CodeMemberMethod();
			comment = new CodeCommentStatement("<summary>保存实体</summary>",true);
			myMethod.Comments.Add(comment);

			myMethod.Name = "Save";
			myMethod.Attributes = MemberAttributes.Public | MemberAttributes.Static;
			myMethod.ReturnType = null;
			myMethod.Parameters.Add(new CodeParameterDeclarationExpression(className,"obj"));
			
			System.CodeDom.CodeExpression myexp = new CodeSnippetExpression("obj.Save()");
			CodeConditionStatement rt1=new CodeConditionStatement(
				new CodeVariableReferenceExpression("obj!=null")
				,new CodeStatement[]
				{
				 new CodeExpressionStatement(myexp)
				}
				,new CodeStatement[]{}
				);

			myMethod.Statements.Add(rt1);

			eAction.Members.Add(myMethod);
			#endregion

			#region
			myMethod = new CodeMemberMethod();
			comment = new CodeCommentStatement("<summary>删除实体</summary>",true);
			myMethod.Comments.Add(comment);
			myMethod.Name = "Delete";
			myMethod.Attributes = MemberAttributes.Public | MemberAttributes.Static;
			myMethod.ReturnType = new CodeTypeReference(typeof(bool));

			myMethod.Parameters.Add(new CodeParameterDeclarationExpression(className,"obj"));
			
			// Delete is assembled from text snippets: it declares r as false, sets r from
			// obj.Delete() only when obj is not null, and returns r. A null argument therefore
			// returns false.
			myexp = new CodeSnippetExpression("bool r=false");
			myMethod.Statements.Add(myexp);


			myexp = new CodeSnippetExpression("r=obj.Delete()");
			CodeConditionStatement rt2=new CodeConditionStatement(
				new CodeVariableReferenceExpression("obj!=null")
				,new CodeStatement[]
				{
				 new CodeExpressionStatement(myexp)
				}
				,new CodeStatement[]{}
				);

			myMethod.Statements.Add(rt2);
			
			myexp = new CodeSnippetExpression("return r");
			myMethod.Statements.Add(myexp);


			eAction.Members.Add(myMethod);
			#endregion

			#region
			myMethod = new CodeMemberMethod();
			comment = new CodeCommentStatement("<summary>根据主键获取一个实体</summary>",true);
			myMethod.Comments.Add(comment);

			// The lookup method's name embeds the class name; for example, "UserEntity" gives
			// RetrieveAUserEntity.
			myMethod.Name = "RetrieveA" + className;
			myMethod.Attributes = MemberAttributes.Public | MemberAttributes.Static;
			myMethod.ReturnType = new CodeTypeReference(className);

			myexp = new CodeSnippetExpression(className + " obj=new " + className + "()");
			myMethod.Statements.Add(myexp);

			//添加字段属性
			for (int i = 0;i < table.Columns.Count;i++){
				// Any column with a non-null "Key" entry becomes a parameter, in column order, and
				// is assigned to the matching property before obj.Retrieve() runs. With no key
				// columns, the method takes no parameters.
				if(table.Columns[i].ExtendedProperties["Key"]!=null)
				{
					myMethod.Parameters.Add(new CodeParameterDeclarationExpression(table.Columns[i].DataType,table.Columns[i].Caption));
					myexp = new CodeSnippetExpression("obj." + table.Columns[i].Caption + "=" + table.Columns[i].Caption);
					myMethod.Statements.Add(myexp);
				}
			}

			myexp = new CodeSnippetExpression("obj.Retrieve()");
			myMethod.Statements.Add(myexp);

			myexp = new CodeSnippetExpression("return obj");
			CodeExpression myexp2 = new CodeSnippetExpression("return null");
			// After Retrieve, the generated code returns the object when obj.IsPersistent is true,
			// and null otherwise.
			CodeConditionStatement rt3=new CodeConditionStatement(
				new CodeVariableReferenceExpression("obj.IsPersistent")
				,new CodeStatement[]{
										new CodeExpressionStatement(myexp)
								}	
				,new CodeStatement[]{
										new CodeExpressionStatement(myexp2)
								}
				);
			myMethod.Statements.Add(rt3);

			eAction.Members.Add(myMethod);
			#endregion

			#region
			myMethod = new CodeMemberMethod();
			comment = new CodeCommentStatement("<summary>获取所有实体(EntityContainer)</summary>",true);
			myMethod.Comments.Add(comment);

			// This method builds a RetrieveCriteria for the entity type, adds no conditions, and
			// returns its EntityContainer form.
			myMethod.Name = "Retrieve" + className;
			myMethod.Attributes = MemberAttributes.Public | MemberAttributes.Static;
			myMethod.ReturnType = new CodeTypeReference("EntityContainer");
			
			System.CodeDom.CodeExpression myexp1 = new CodeSnippetExpression("RetrieveCriteria rc=new RetrieveCriteria(typeof(" + className + "))");

			myMethod.Statements.Add(myexp1);

			myexp1 = new CodeSnippetExpression("return rc.AsEntityContainer()");
			myMethod.Statements.Add(myexp1);

			eAction.Members.Add(myMethod);
			#endregion

			#region
			myMethod = new CodeMemberMethod();
			comment = new CodeCommentStatement("<summary>获取所有实体(EntityContainer)</summary>",true);
			myMethod.Comments.Add(comment);

			// This method uses the same unconditioned criteria as the previous one, but returns
			// the result as a DataTable.
			myMethod.Name = "Get" + className;
			myMethod.Attributes = MemberAttributes.Public | MemberAttributes.Static;
			myMethod.ReturnType = new CodeTypeReference("DataTable");
			
			myexp1 = new CodeSnippetExpression("RetrieveCriteria rc=new RetrieveCriteria(typeof(" + className + "))");
			myMethod.Statements.Add(myexp1);

			myexp1 = new CodeSnippetExpression("return rc.AsDataTable()");
			myMethod.Statements.Add(myexp1);

			eAction.Members.Add(myMethod);
			#endregion

			//Create the CodeGeneratorOptions and set the BlankLinesBetweenMembers property to true.
			CodeGeneratorOptions codeGenOptions = new CodeGeneratorOptions(); 
			// Members are separated by blank lines, and "C" bracing puts braces on their own
			// lines. These options apply when the compile unit is rendered into the writer on the
			// next line.
			codeGenOptions.BlankLinesBetweenMembers = true; 
			codeGenOptions.BracingStyle = "C";

			//   Generate the source to the writer 
			 codeGen.GenerateCodeFromCompileUnit(compileUnit, w, codeGenOptions); 

		}

		/// <summary>
		/// 获取实体类的源码
		/// </summary>
		/// <param name="table">数据源</param>
		/// <param name="usingNameSpaces">实体类要引用的命名空间</param>
		/// <returns></returns>
		public static string GetCodeTextForEntityClass(DataTable table, string ns, string[] usingNameSpaces)
		{
			// Collects the same generated text in memory instead of in a file; no file is touched.
			StringWriter w=new StringWriter();
			GenerateCodeFor(w,table,ns,usingNameSpaces);
			return w.ToString();
		}
	}
}
