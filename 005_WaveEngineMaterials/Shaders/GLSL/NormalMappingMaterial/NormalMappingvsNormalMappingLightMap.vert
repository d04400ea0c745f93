uniform mat4 WorldViewProj;
uniform mat4 World;
uniform mat4 WorldInverseTranspose;

attribute vec3 Position0;
attribute vec3 Normal0;
attribute vec3 Binormal0;
attribute vec3 Tangent0;
attribute vec2 TextureCoordinate0;
attribute vec2 TextureCoordinate1;

varying vec2 vTexCoord;
varying vec2 vTexCoord2;
varying vec3 vPosition;
varying vec3 vNormal;
varying vec3 vBinormal;
varying vec3 vTangent;

void main()
{
    gl_Position = WorldViewProj * vec4(Position0, 1.0);
    vTexCoord = TextureCoordinate0;
    vTexCoord2 = TextureCoordinate1;
    vPosition = (World * vec4(Position0, 1.0)).xyz;
    vNormal = (WorldInverseTranspose * vec4(Normal0, 0.0)).xyz;
    vBinormal = (World * vec4(Binormal0, 0.0)).xyz;
    vTangent = (World * vec4(Tangent0, 0.0)).xyz;
}
