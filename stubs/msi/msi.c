/*
 * Stand-in for Windows Installer (msi.dll), which this machine lacks. Built as libmsi.so, the
 * name Mono looks up for msi.dll, it exports only the four functions that ProductController
 * calls, with UTF-8 strings.
 *
 * Installed products live in the folder named by MSI_STUB_STORE (/tmp/msi-stub-store when it is
 * unset), one file a product code: a copy of the package followed by the product's installed
 * properties, so the file is also its own LocalPackage. A package is a text file of Name=Value
 * lines (ProductCode, UpgradeCode, ProductVersion, ProductName, Manufacturer); a command line
 * holds Name=Value properties separated by spaces.
 */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define ERROR_SUCCESS 0
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_INSTALL_FAILURE 1603
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_PROPERTY 1608
#define ERROR_INSTALL_PACKAGE_OPEN_FAILED 1619
#define ERROR_SUCCESS_REBOOT_REQUIRED 3010

static int ui_level = 1;

static const char *store_dir(void)
{
  const char *dir = getenv("MSI_STUB_STORE");
  if (dir == NULL || *dir == '\0')
    dir = "/tmp/msi-stub-store";
  mkdir(dir, 0755);
  return dir;
}

static void product_path(const char *productCode, char *path, size_t size)
{
  snprintf(path, size, "%s/%s", store_dir(), productCode);
}

/* The whole file as a string, or NULL when it can't be read. */
static char *read_file(const char *path)
{
  FILE *file = fopen(path, "rb");
  if (file == NULL)
    return NULL;
  size_t length = 0, capacity = 4096;
  char *text = malloc(capacity);
  size_t count;
  while ((count = fread(text + length, 1, capacity - length - 1, file)) > 0)
  {
    length += count;
    if (capacity - length == 1)
      text = realloc(text, capacity *= 2);
  }
  fclose(file);
  text[length] = '\0';
  return text;
}

/* Finds name=value among the pieces of text split by separators; returns the value or NULL. */
static char *find_value(const char *text, const char *name, const char *separators)
{
  char *copy = strdup(text);
  char *value = NULL;
  size_t nameLength = strlen(name);
  for (char *piece = strtok(copy, separators); piece != NULL; piece = strtok(NULL, separators))
  {
    if (strncasecmp(piece, name, nameLength) == 0 && piece[nameLength] == '=')
    {
      value = strdup(piece + nameLength + 1);
      break;
    }
  }
  free(copy);
  return value;
}

static char *package_value(const char *text, const char *name)
{
  return find_value(text, name, "\r\n");
}

static int is_set(const char *text, const char *name, const char *value, const char *separators)
{
  char *found = text == NULL ? NULL : find_value(text, name, separators);
  int result = found != NULL && strcasecmp(found, value) == 0;
  free(found);
  return result;
}

unsigned int MsiSetInternalUI(int level, void **window)
{
  int previous = ui_level;
  ui_level = level;
  return previous;
}

unsigned int MsiInstallProduct(const char *packagePath, const char *commandLine)
{
  char *package = packagePath == NULL ? NULL : read_file(packagePath);
  if (package == NULL)
    return ERROR_INSTALL_PACKAGE_OPEN_FAILED;

  char *productCode = package_value(package, "ProductCode");
  if (productCode == NULL)
  {
    free(package);
    return ERROR_INSTALL_FAILURE;
  }

  char path[4096];
  product_path(productCode, path, sizeof path);
  unsigned int result = ERROR_SUCCESS;

  if (is_set(commandLine, "REMOVE", "ALL", " "))
  {
    result = unlink(path) == 0 ? ERROR_SUCCESS : ERROR_UNKNOWN_PRODUCT;
  }
  else
  {
    char *version = package_value(package, "ProductVersion");
    char *name = package_value(package, "ProductName");
    char *manufacturer = package_value(package, "Manufacturer");
    char *location = commandLine == NULL ? NULL : find_value(commandLine, "INSTALLDIR", " ");
    char date[9];
    time_t now = time(NULL);
    strftime(date, sizeof date, "%Y%m%d", localtime(&now));

    FILE *record = fopen(path, "wb");
    if (record == NULL)
    {
      result = ERROR_INSTALL_FAILURE;
    }
    else
    {
      fprintf(record, "%s\nVersionString=%s\nInstalledProductName=%s\nPublisher=%s\nInstallDate=%s\nInstallLocation=%s\nLocalPackage=%s\n",
        package, version ? version : "", name ? name : "", manufacturer ? manufacturer : "",
        date, location ? location : "", path);
      fclose(record);
      if (is_set(package, "REBOOT", "Force", "\r\n") || is_set(commandLine, "REBOOT", "Force", " "))
        result = ERROR_SUCCESS_REBOOT_REQUIRED;
    }
    free(version);
    free(name);
    free(manufacturer);
    free(location);
  }

  free(productCode);
  free(package);
  return result;
}

unsigned int MsiGetProductInfo(const char *productCode, const char *property, char *valueBuf, int *length)
{
  char path[4096];
  if (productCode == NULL)
    return ERROR_UNKNOWN_PRODUCT;
  product_path(productCode, path, sizeof path);
  char *record = read_file(path);
  if (record == NULL)
    return ERROR_UNKNOWN_PRODUCT;

  char *value = package_value(record, property);
  free(record);
  if (value == NULL)
    return ERROR_UNKNOWN_PROPERTY;

  unsigned int result = ERROR_SUCCESS;
  int needed = (int)strlen(value);
  if (needed >= *length)
  {
    result = ERROR_MORE_DATA;
  }
  else
  {
    strcpy(valueBuf, value);
  }
  *length = needed;
  free(value);
  return result;
}

unsigned int MsiEnumRelatedProducts(const char *upgradeCode, int reserved, int index, char *productBuf)
{
  struct dirent **entries;
  int count = scandir(store_dir(), &entries, NULL, alphasort);
  unsigned int result = ERROR_NO_MORE_ITEMS;
  int found = 0;

  for (int i = 0; i < count; i++)
  {
    char path[4096];
    product_path(entries[i]->d_name, path, sizeof path);
    char *record = entries[i]->d_type == DT_REG ? read_file(path) : NULL;
    if (result != ERROR_SUCCESS && record != NULL && is_set(record, "UpgradeCode", upgradeCode, "\r\n") && found++ == index)
    {
      snprintf(productBuf, 39, "%.38s", entries[i]->d_name);
      result = ERROR_SUCCESS;
    }
    free(record);
    free(entries[i]);
  }
  if (count >= 0)
    free(entries);
  return result;
}
