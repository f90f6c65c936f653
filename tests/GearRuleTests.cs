using System.Linq;
using Global;
using Metagame;
using Shell;
using UnityEngine;
using Xunit;

namespace SkateUniverse.Tests
{
    public class GearRuleTests : GameTest
    {
        [Fact]
        public void EveryHelmetAndBoardCanBeWornWithItsTextureAndExtraGeometry()
        {
            Boot();
            Transform character = Game.GameManager.PlayerCharacter.ActualCharacter.transform;
            string Texture(string path, bool skinned = false)
            {
                Transform part = character.Find(path);
                Renderer renderer = skinned ? (Renderer)part.GetComponent<SkinnedMeshRenderer>() : part.GetComponent<MeshRenderer>();
                return renderer.materials[0].mainTexture.name;
            }
            const string head = "master/gameAssets_GRP/bindRoot_JNT/bindSpine_1_JNT/bindSpine_2_JNT/bindSpine_3_JNT/bindNeck_JNT/bindHead_JNT/";
            const string board = "master1/MSR1_CON/edgePivot01_CON/edgePivot02_CON/MoveScaleRotate_CON/centerPivot_CON/";
            IGearManager gear = ShellManager.Instance.gearManager;

            foreach (GearData helmet in gear.GetHelmets().ToList())
            {
                gear.ForceGearChange(helmet);
                Assert.Equal(helmet.TextureName, Texture("master/gameAssets_GRP/helmPads", true));
                Assert.Equal(helmet.SpecialGeometry == ExtraGeo.UnicornHorn || helmet.SpecialGeometry == ExtraGeo.SnowmanNose,
                    character.Find("master/gameAssets_GRP/horn").gameObject.activeSelf);
                Assert.Equal(helmet.SpecialGeometry == ExtraGeo.MonsterHawk, character.Find("master/gameAssets_GRP/mohawk").gameObject.activeSelf);
                Assert.Equal(helmet.SpecialGeometry == ExtraGeo.Beanie, character.Find(head + "puffball").gameObject.activeSelf);
                Assert.Equal(helmet.SpecialGeometry == ExtraGeo.Goggles, character.Find(head + "goggles").gameObject.activeSelf);
                Assert.Equal(helmet.SpecialGeometry == ExtraGeo.MooseEars, character.Find(head + "antlers").gameObject.activeSelf);
                if (helmet.SpecialGeometry == ExtraGeo.Beanie)
                {
                    Assert.Equal(helmet.TextureName + "_extraGeo", Texture(head + "puffball"));
                }
                if (helmet.SpecialGeometry == ExtraGeo.SnowmanNose)
                {
                    Assert.Equal(helmet.TextureName + "_extraGeo", Texture("master/gameAssets_GRP/horn", true));
                }
                if (helmet.SpecialGeometry == ExtraGeo.UnicornHorn || helmet.SpecialGeometry == ExtraGeo.MonsterHawk)
                {
                    Assert.Equal("mohawk_horn_diff", Texture(helmet.SpecialGeometry == ExtraGeo.MonsterHawk ? "master/gameAssets_GRP/mohawk" : "master/gameAssets_GRP/horn", true));
                }
            }

            foreach (GearData skateboard in gear.GetSkateboards().ToList())
            {
                gear.ForceGearChange(skateboard);
                Assert.Equal(skateboard.TextureName, Texture("master1/geometry_GRP/wheel_rearRight", true));
                Assert.Equal(skateboard.SpecialGeometry == ExtraGeo.None, character.Find("master1/geometry_GRP").gameObject.activeSelf);
                Assert.Equal(skateboard.SpecialGeometry == ExtraGeo.FishBoard, character.Find(board + "fishBoard").gameObject.activeSelf);
                Assert.Equal(skateboard.SpecialGeometry == ExtraGeo.SledBoard, character.Find(board + "sledBoard").gameObject.activeSelf);
                if (skateboard.SpecialGeometry != ExtraGeo.None)
                {
                    Assert.Equal(skateboard.TextureName, Texture(board + (skateboard.SpecialGeometry == ExtraGeo.FishBoard ? "fishBoard" : "sledBoard")));
                }
            }
        }
    }
}
