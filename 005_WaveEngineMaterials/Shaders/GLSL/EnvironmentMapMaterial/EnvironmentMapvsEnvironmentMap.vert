uniform mat4 WorldViewProj;
uniform mat4 World;
uniform mat4 WorldInverseTranspose;
uniform vec4 Parameters[5];
#define EyePosition Parameters[0].xyz
#define EnvironmentMapAmount Parameters[1].w
#define DiffuseColor Parameters[2].xyz

attribute vec3 Position0;
attribute vec3 Normal0;
attribute vec2 TextureCoordinate0;

varying vec2 vTexCoord;
varying vec3 vDiffuse;
varying vec3 vReflection;
varying float vAmount;

void main()
{
    gl_Position = WorldViewProj * vec4(Position0, 1.0);
    vec3 position = (World * vec4(Position0, 1.0)).xyz;
    vec3 normal = normalize((WorldInverseTranspose * vec4(Normal0, 0.0)).xyz);
    vec3 fromEye = normalize(position - EyePosition);
    vTexCoord = TextureCoordinate0;
    vDiffuse = DiffuseColor;
    vReflection = reflect(fromEye, normal);
    vAmount = EnvironmentMapAmount;
}
