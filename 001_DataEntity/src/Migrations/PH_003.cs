namespace DataEntity.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class PH_003 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(PH_003));
        
        string IMigrationMetadata.Id
        {
            get { return "201710250711102_PH_003"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "dbo.MernaJednotkas",
                c => new
                    {
                        MernaJednotkaId = c.Int(nullable: false, identity: true),
                        Nazev = c.String(maxLength: 50),
                    })
                .PrimaryKey(t => t.MernaJednotkaId);
            
            AddColumn("dbo.Materialy", "MernaJednotka_MernaJednotkaId", c => c.Int());
            CreateIndex("dbo.Materialy", "MernaJednotka_MernaJednotkaId");
            AddForeignKey("dbo.Materialy", "MernaJednotka_MernaJednotkaId", "dbo.MernaJednotkas", "MernaJednotkaId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Materialy", "MernaJednotka_MernaJednotkaId", "dbo.MernaJednotkas");
            DropIndex("dbo.Materialy", new[] { "MernaJednotka_MernaJednotkaId" });
            DropColumn("dbo.Materialy", "MernaJednotka_MernaJednotkaId");
            DropTable("dbo.MernaJednotkas");
        }
    }
}
